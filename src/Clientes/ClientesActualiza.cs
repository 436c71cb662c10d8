/*
 * Updates a customer by applying an array of JSON Patch operations, after checking that the
 * customer exists in the given company group. The existence check and the update run inside one
 * unit of work callback, and the update is reached only when the check returns Ok.
 */
using Microsoft.Extensions.DependencyInjection;
using Dalrazo.Bd.Servicios;
using Dalrazo.CasosDeUso.Atributos;
using Dalrazo.CasosDeUso.Excepciones;
using Dalrazo.Salesforce.Api.CasosDeUso.Abstracciones.Clientes;
using Dalrazo.Salesforce.Api.Repositorios.Abstracciones;
using EntidadJsonPatch = Dalrazo.Jsons.Modelos.JsonPatchOperacion;


namespace Dalrazo.Salesforce.Api.CasosDeUso.Clientes
{
  /// <summary>
  /// Implementación de <see cref="IClientesActualiza"/>.
  /// </summary>
  [CasoDeUso(typeof(IClientesActualiza), ServiceLifetime.Scoped)]
  public class ClientesActualiza : IClientesActualiza
  {
    private readonly IUnidadDeTrabajo unidadDeTrabajo;
    private readonly IRepositorioDeClientes repositorio;

    public ClientesActualiza (IUnidadDeTrabajo p_unidadDeTrabajo, IRepositorioDeClientes p_repositorio)
    {
      unidadDeTrabajo = p_unidadDeTrabajo;
      repositorio = p_repositorio;
    }

    public void Ejecuta (string p_empgrupo_cod, string p_emp_cod, int p_ggclipr_cod, EntidadJsonPatch[] p_peticion)
    {
      unidadDeTrabajo.Ejecuta(() =>
      {
        // The check uses only the group code and the customer number; the company code is passed
        // to the update alone.
        switch (repositorio.VerificaCliente(p_empgrupo_cod, p_ggclipr_cod))
        {
          case IRepositorioDeClientes.VerificacionDatos.NoExisteCliente: throw new NoExisteException();
          case IRepositorioDeClientes.VerificacionDatos.Ok: break;
          // Any result other than the two handled ones throws NotSupportedException before
          // anything is updated.
          default: throw new NotSupportedException();
        }

        repositorio.ActualizaCliente(p_empgrupo_cod, p_emp_cod, p_ggclipr_cod, p_peticion);
      });
    }
  }
}
