/*
 * Declares access to a razón social and its addresses: two existence checks, then creation, single
 * read, an optionally filtered, ordered and paged list, and a JSON Patch update of one address
 * keyed by both codes.
 */
using Dalrazo.Filtros;
using Dalrazo.Jsons.Modelos;

namespace Dalrazo.Salesforce.Api.Repositorios.Abstracciones;

public interface IRepositorioDeRsocial
{
    /// <summary>
    /// Existe is 0 and there are no aliases; NoPermitido is a third outcome besides existence.
    /// </summary>
    public enum VerificacionRsocial { Existe, NoExiste, NoPermitido }

    public enum VerificacionRsocdir { Existe, NoExiste }

    public record Direccion(string Rsocdir_cod, string Sf_rsocdir, string Rscodir_nom, string Dir, string Cod_postal, string Iso_cod, string Provi_cod, string Poblac_cod, string Poblac_nom, string Telefonos, string Telefax, string E_mail, string Ggmenvio_cod);

    VerificacionRsocial VerificaRsocial(string p_rsocial_cod);
    VerificacionRsocdir VerificaRsocdir(string p_rsocial_cod, string p_rsocdir_cod);
    string CreaDireccion(string p_rsocial_cod, string p_sf_rsocdir, string p_rscodir_nom, string p_dir, string p_cod_postal, string p_iso_cod, string p_provi_cod, string p_poblac_cod, string p_poblac_nom, string p_telefonos, string p_telefax, string p_e_mail, string p_ggmenvio_cod);
    Direccion DameDireccion(string p_rsocial_cod, string p_rsocdir_cod);
    /// <summary>
    /// Filter, order and patch are nullable here, unlike in the supplier contract.
    /// </summary>
    IEnumerable<Direccion> DameDirecciones(string p_rsocial_cod, Condicion? p_filtros, Ordenacion? p_orden, int? p_pagina, int? p_elementos);
    void ActualizaDireccion(string p_rsocial_cod, string p_rsocdir_cod, JsonPatchOperacion[]? p_peticion);
}
