/*
 * Changes a supplier via JsonPatchOperacion entries; the keys come as p_empgrupo_cod,
 * p_ggclipr_cod, p_emp_cod, unlike IClientesActualiza.
 */
using Dalrazo.Jsons.Modelos;

namespace Dalrazo.Salesforce.Api.CasosDeUso.Abstracciones.Proveedores;

public interface IProveedoresActualiza
{
    void Ejecuta(string p_empgrupo_cod, int p_ggclipr_cod, string p_emp_cod, JsonPatchOperacion[] p_peticion);
}
