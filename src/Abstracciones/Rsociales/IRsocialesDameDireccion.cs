/*
 * Returns one address by p_rsocial_cod and p_rsocdir_cod; all its reply properties are lower-case
 * and declared non-nullable.
 */
namespace Dalrazo.Salesforce.Api.CasosDeUso.Abstracciones.Rsociales;

public interface IRsocialesDameDireccion
{
    RsocialesDameDireccionRespuestaOkDireccion Ejecuta(string p_rsocial_cod, string p_rsocdir_cod);

    public record RsocialesDameDireccionRespuestaOkDireccion(string rsocdir_cod, string sf_rsocdir, string rscodir_nom, string dir, string cod_postal, string iso_cod, string provi_cod, string poblac_cod, string poblac_nom, string telefonos, string telefax, string e_mail, string ggmenvio_cod);
}
