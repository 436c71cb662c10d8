/*
 * Changes one supplier contact, picked by p_contactip_cod and p_nombre, via JsonPatchOperacion
 * entries.
 */
using Dalrazo.Jsons.Modelos;

namespace Dalrazo.Salesforce.Api.CasosDeUso.Abstracciones.Proveedores;

public interface IProveedoresActualizaContacto
{
    void Ejecuta(string p_empgrupo_cod, int p_ggclipr_cod, string p_contactip_cod, string p_nombre, string p_emp_cod, JsonPatchOperacion[] p_peticion);
}
