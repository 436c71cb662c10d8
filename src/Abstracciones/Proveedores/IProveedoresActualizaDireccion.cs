/*
 * Changes one supplier address, chosen by kind, via JsonPatchOperacion entries.
 */
using System.Runtime.Serialization;
using Dalrazo.Jsons.Modelos;

namespace Dalrazo.Salesforce.Api.CasosDeUso.Abstracciones.Proveedores;

public interface IProveedoresActualizaDireccion
{
    void Ejecuta(string p_empgrupo_cod, string p_emp_cod, int p_ggclipr_cod, ProveedoresActualizaDirecciontipoParametro p_tipo, JsonPatchOperacion[] p_peticion);

    /// <summary>
    /// Supplier kinds carry two- or three-letter codes, e.g. EnvioHabitual is PEH, and none of them
    /// equals a client address code.
    /// </summary>
    public enum ProveedoresActualizaDirecciontipoParametro
    {
        [EnumMember(Value = "PE")] Envio,
        [EnumMember(Value = "PH")] Habitual,
        [EnumMember(Value = "PEH")] EnvioHabitual,
        [EnumMember(Value = "PEF")] EnvioFiscal,
        [EnumMember(Value = "PF")] Fiscal
    }
}
