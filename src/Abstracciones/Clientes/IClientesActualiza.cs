/*
 * Changes the client keyed by p_empgrupo_cod, p_emp_cod and p_ggclipr_cod via JsonPatchOperacion
 * entries.
 */
using Dalrazo.Jsons.Modelos;

namespace Dalrazo.Salesforce.Api.CasosDeUso.Abstracciones.Clientes;

public interface IClientesActualiza
{
    void Ejecuta(string p_empgrupo_cod, string p_emp_cod, int p_ggclipr_cod, JsonPatchOperacion[] p_peticion);
}
