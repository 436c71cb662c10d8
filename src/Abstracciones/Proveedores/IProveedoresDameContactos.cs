/*
 * Returns a supplier's contacts as an array; here p_filtros and p_orden are required, unlike in
 * the client contacts query, and p_pagina and p_elementos stay optional.
 */
using Dalrazo.Filtros;

namespace Dalrazo.Salesforce.Api.CasosDeUso.Abstracciones.Proveedores;

public interface IProveedoresDameContactos
{
    ProveedoresDameContactosRespuestaOkContacto[] Ejecuta(string p_empgrupo_cod, int p_ggclipr_cod, Condicion p_filtros, Ordenacion p_orden, int? p_pagina, int? p_elementos);

    public record ProveedoresDameContactosRespuestaOkContacto(string Sf_ggclicontdef, string Contactip_cod, string Nombre, string Telefonos, string Telefax, string Email, string Comentario, string Telefmovil, string Rsocdir_cod, IDictionary<string, string> Rsoccontacla);
}
