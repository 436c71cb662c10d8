/*
 * Lists the addresses of p_rsocial_cod, and p_filtros and p_orden may be null; the entry record
 * puts sf_rsocdir before rsocdir_cod, the reverse of the single-address reply, which matters when
 * it is built positionally.
 */
using Dalrazo.Filtros;

namespace Dalrazo.Salesforce.Api.CasosDeUso.Abstracciones.Rsociales;

public interface IRsocialesDameDirecciones
{
    RsocialesDameDireccionesRespuestaOkDireccion[] Ejecuta(string p_rsocial_cod, Condicion? p_filtros, Ordenacion? p_orden, int? p_pagina, int? p_elementos);

    public record RsocialesDameDireccionesRespuestaOkDireccion(string sf_rsocdir, string rsocdir_cod, string rscodir_nom, string dir, string cod_postal, string iso_cod, string provi_cod, string poblac_cod, string poblac_nom, string telefonos, string telefax, string e_mail, string ggmenvio_cod);
}
