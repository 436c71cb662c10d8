/*
 * Adds an address of the given kind to a client and returns the Rsocdir_cod it was given; every
 * address field may be null.
 */
using System.Runtime.Serialization;

namespace Dalrazo.Salesforce.Api.CasosDeUso.Abstracciones.Clientes;

public interface IClientesCreaDireccion
{
    ClientesCreaDireccionRespuestaCreadoDireccion Ejecuta(string p_empgrupo_cod, string p_emp_cod, int p_ggclipr_cod, TipoDireccion p_tipo, string? p_rscodir_nom, string? p_dir, string? p_cod_postal, string? p_iso_cod, string? p_provi_cod, string? p_poblac_cod, string? p_poblac_nom, string? p_telefonos, string? p_telefax, string? p_e_mail, string? p_ggmenvio_cod);

    /// <summary>
    /// Same five kinds and codes as the client update and delete enums, e.g. Envio carries EN.
    /// </summary>
    public enum TipoDireccion
    {
        [EnumMember(Value = "PR")] Principal,
        [EnumMember(Value = "SU")] Suministro,
        [EnumMember(Value = "EN")] Envio,
        [EnumMember(Value = "CO")] CobroRecibosCliente,
        [EnumMember(Value = "PA")] PagoRecibosCliente
    }

    public record ClientesCreaDireccionRespuestaCreadoDireccion(string Rsocdir_cod);
}
