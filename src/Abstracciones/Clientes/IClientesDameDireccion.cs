/*
 * Returns one client address chosen by kind.
 */
namespace Dalrazo.Salesforce.Api.CasosDeUso.Abstracciones.Clientes;

public interface IClientesDameDireccion
{
    ClientesDameDireccionRespuestaOkDireccion Ejecuta(string p_empgrupo_cod, int p_ggclipr_cod, Tipo p_tipo);

    /// <summary>
    /// Only three kinds can be asked for, while a reply can hold any of the five TipoDireccion
    /// kinds.
    /// </summary>
    public enum Tipo { Principal, Suministro, Envio }

    public record ClientesDameDireccionRespuestaOkDireccion(string? Sf_rsocdir, ClientesDameDireccionRespuestaOkDireccion.TipoDireccion Tipo, string Rsocdir_cod, string? Rscodir_nom, string? Dir, string? Cod_postal, string? Iso_cod, string? Provi_cod, string? Poblac_cod, string? Poblac_nom, string? Telefonos, string? Telefax, string? E_mail, string? Ggmenvio_cod)
    {
        /// <summary>
        /// The first three members share names and numbers 0 to 2 with Tipo.
        /// </summary>
        public enum TipoDireccion { Principal, Suministro, Envio, CobroRecibosCliente, PagoRecibosCliente }
    }
}
