/*
 * Changes an address keyed by p_rsocial_cod and p_rsocdir_cod; p_peticion is declared nullable.
 */
using Dalrazo.Jsons.Modelos;

namespace Dalrazo.Salesforce.Api.CasosDeUso.Abstracciones.Rsociales;

public interface IRsocialesActualizaDireccion
{
    void Ejecuta(string p_rsocial_cod, string p_rsocdir_cod, JsonPatchOperacion[]? p_peticion);
}
