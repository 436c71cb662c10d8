/*
 * Creates an address directly under p_rsocial_cod, with no kind, and returns its rsocdir_cod;
 * camelCase naming leaves that lower-case name unchanged in JSON.
 */
namespace Dalrazo.Salesforce.Api.CasosDeUso.Abstracciones.Rsociales;

public interface IRsocialesCreaDireccion
{
    RsocialesCreaDireccionesRespuestaCreadoDireccion Ejecuta(string p_rsocial_cod, string p_sf_rsocdir, string p_rscodir_nom, string p_dir, string p_cod_postal, string p_iso_cod, string p_provi_cod, string p_poblac_cod, string p_poblac_nom, string p_telefonos, string p_telefax, string p_e_mail, string p_ggmenvio_cod);

    public record RsocialesCreaDireccionesRespuestaCreadoDireccion(string rsocdir_cod);
}
