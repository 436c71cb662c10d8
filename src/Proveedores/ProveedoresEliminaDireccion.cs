/*
 * Deletes a supplier address of a given type after confirming that the supplier exists. Both steps
 * share one unit-of-work call, so the deletion is reached only when the check returns Correcto.
 */
using Microsoft.Extensions.DependencyInjection;
using Dalrazo.Bd.Servicios;
using Dalrazo.CasosDeUso.Atributos;
using Dalrazo.CasosDeUso.Excepciones;
using Dalrazo.Salesforce.Api.CasosDeUso.Abstracciones.Proveedores;
using Dalrazo.Salesforce.Api.Repositorios.Abstracciones;
using Dalrazo.Utilidades;

namespace Dalrazo.Salesforce.Api.CasosDeUso.Proveedores;

/// <summary>
/// Caso de uso encargado de eliminar una dirección de un proveedor.
/// </summary>
[CasoDeUso(typeof(IProveedoresEliminaDireccion), ServiceLifetime.Scoped)]
public class ProveedoresEliminaDireccion : IProveedoresEliminaDireccion
{
    private readonly IUnidadDeTrabajo unidadDeTrabajo;
    private readonly IRepositorioDeProveedores repositorio;

    /// <inheritdoc cref="IProveedoresEliminaDireccion" />
    public ProveedoresEliminaDireccion(IUnidadDeTrabajo p_unidadDeTrabajo, IRepositorioDeProveedores repositorio)
    {
        unidadDeTrabajo = p_unidadDeTrabajo;
        this.repositorio = repositorio;
    }

    /// <inheritdoc cref="IProveedoresEliminaDireccion.Ejecuta" />
    public void Ejecuta(string p_empgrupo_cod, string p_emp_cod, int p_ggclipr_cod, IProveedoresEliminaDireccion.ProveedoresEliminaDirecciontipoParametro p_tipo)
    {
        unidadDeTrabajo.Ejecuta(() =>
        {
            // Only the supplier is verified here, not the address itself. NoExisteProveedor gives
            // NoExisteException and any other value that is not Correcto gives
            // NotSupportedException.
            var verificacionProveedor = repositorio.VerificaProveedor(p_empgrupo_cod, p_ggclipr_cod);
            if (verificacionProveedor != IRepositorioDeProveedores.VerificacionDatos.Correcto)
                throw verificacionProveedor switch
                {
                    IRepositorioDeProveedores.VerificacionDatos.NoExisteProveedor => new NoExisteException(),
                    _ => new NotSupportedException()
                };
            // p_tipo is converted with ValorEnum before this call, and p_emp_cod, which the check
            // does not use, is passed only here.
            repositorio.EliminaDireccion(p_empgrupo_cod, p_emp_cod, p_ggclipr_cod, p_tipo.ValorEnum());
        });
    }
}
