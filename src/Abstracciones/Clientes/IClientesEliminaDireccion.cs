/*
 * Removes the client address of the given kind.
 */
using System.Runtime.Serialization;

namespace Dalrazo.Salesforce.Api.CasosDeUso.Abstracciones.Clientes;

public interface IClientesEliminaDireccion
{
    void Ejecuta(string p_empgrupo_cod, string p_emp_cod, int p_ggclipr_cod, ClientesEliminaDirecciontipoParametro p_tipo);

    /// <summary>
    /// Same codes as the other client address enums, e.g. CobroRecibosCliente carries CO.
    /// </summary>
    public enum ClientesEliminaDirecciontipoParametro
    {
        [EnumMember(Value = "PR")] Principal,
        [EnumMember(Value = "SU")] Suministro,
        [EnumMember(Value = "EN")] Envio,
        [EnumMember(Value = "CO")] CobroRecibosCliente,
        [EnumMember(Value = "PA")] PagoRecibosCliente
    }
}
