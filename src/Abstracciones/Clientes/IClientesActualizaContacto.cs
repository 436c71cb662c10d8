/*
 * Changes one client contact, picked by p_contactip_cod together with p_nombre, via
 * JsonPatchOperacion entries, and returns nothing.
 */
using Dalrazo.Jsons.Modelos;

namespace Dalrazo.Salesforce.Api.CasosDeUso.Abstracciones.Clientes;

public interface IClientesActualizaContacto
{
    void Ejecuta(string p_empgrupo_cod, int p_ggclipr_cod, string p_contactip_cod, string p_nombre, string p_emp_cod, JsonPatchOperacion[] p_peticion);
}
