/*
 * Removes the supplier address of the given kind.
 */
using System.Runtime.Serialization;

namespace Dalrazo.Salesforce.Api.CasosDeUso.Abstracciones.Proveedores;

public interface IProveedoresEliminaDireccion
{
    void Ejecuta(string p_empgrupo_cod, string p_emp_cod, int p_ggclipr_cod, ProveedoresEliminaDirecciontipoParametro p_tipo);

    /// <summary>
    /// Same codes as the other supplier address enums, e.g. EnvioFiscal carries PEF.
    /// </summary>
    public enum ProveedoresEliminaDirecciontipoParametro
    {
        [EnumMember(Value = "PE")] Envio,
        [EnumMember(Value = "PH")] Habitual,
        [EnumMember(Value = "PEH")] EnvioHabitual,
        [EnumMember(Value = "PEF")] EnvioFiscal,
        [EnumMember(Value = "PF")] Fiscal
    }
}
