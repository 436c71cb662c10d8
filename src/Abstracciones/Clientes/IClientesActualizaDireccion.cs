/*
 * Changes one client address via JsonPatchOperacion entries, choosing the address by its kind
 * instead of by an address code.
 */
using System.Runtime.Serialization;
using Dalrazo.Jsons.Modelos;

namespace Dalrazo.Salesforce.Api.CasosDeUso.Abstracciones.Clientes;

public interface IClientesActualizaDireccion
{
    void Ejecuta(string p_empgrupo_cod, string p_emp_cod, int p_ggclipr_cod, ClientesActualizaDirecciontipoParametro p_tipo, JsonPatchOperacion[] p_peticion);

    /// <summary>
    /// Each kind carries a two-letter EnumMember code, e.g. Suministro is SU.
    /// </summary>
    public enum ClientesActualizaDirecciontipoParametro
    {
        [EnumMember(Value = "PR")] Principal,
        [EnumMember(Value = "SU")] Suministro,
        [EnumMember(Value = "EN")] Envio,
        [EnumMember(Value = "CO")] CobroRecibosCliente,
        [EnumMember(Value = "PA")] PagoRecibosCliente
    }
}
