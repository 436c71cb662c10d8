/*
 * Updates an existing provider from an array of JSON Patch operations. Inside
 * `unidadDeTrabajo.Ejecuta`, it first asks the repository whether the provider exists for the
 * group and code, and only on Ok passes the patch to `ActualizaProveedor`. NoExiste becomes a
 * NoExisteException with no message, and any other verification value becomes
 * NotSupportedException, so the update is not reached in those cases.
 */
using Microsoft.Extensions.DependencyInjection;
using Dalrazo.Bd.Servicios;
using Dalrazo.CasosDeUso.Atributos;
using Dalrazo.CasosDeUso.Excepciones;
using Dalrazo.Salesforce.Api.CasosDeUso.Abstracciones.Proveedores;
using Dalrazo.Salesforce.Api.Repositorios.Abstracciones;
using Dalrazo.Jsons.Modelos;

namespace Dalrazo.Salesforce.Api.CasosDeUso.Proveedores;

/// <summary>Implementación del caso de uso: Actualiza un proveedor.</summary>
[CasoDeUso(typeof(IProveedoresActualiza), ServiceLifetime.Scoped)]
public class ProveedoresActualiza : IProveedoresActualiza
{
    private readonly IUnidadDeTrabajo unidadDeTrabajo;
    private readonly IRepositorioDeProveedores repositorio;

    public ProveedoresActualiza(IUnidadDeTrabajo p_unidadDeTrabajo, IRepositorioDeProveedores p_repositorio) {
        this.unidadDeTrabajo = p_unidadDeTrabajo;
        this.repositorio = p_repositorio;
    }

    /// <summary>
    /// Callers pass group, provider, company, but `ActualizaProveedor` takes group, company,
    /// provider. Keep that swap when editing either signature.
    /// </summary>
    public void Ejecuta(string p_empgrupo_cod, int p_ggclipr_cod, string p_emp_cod, JsonPatchOperacion[] p_peticion) {
        this.unidadDeTrabajo.Ejecuta(() => {
            IRepositorioDeProveedores.VerificacionDatos verificacionProveedor = this.repositorio.VerificaProveedor(p_empgrupo_cod, p_ggclipr_cod);
            switch (verificacionProveedor) {
                case IRepositorioDeProveedores.VerificacionDatos.Ok: break;
                case IRepositorioDeProveedores.VerificacionDatos.NoExiste: throw new NoExisteException();
                default: throw new NotSupportedException();
            }
            this.repositorio.ActualizaProveedor(p_empgrupo_cod, p_emp_cod, p_ggclipr_cod, p_peticion);
        });
    }
}
