/*
 * Deletes one contact of a supplier, identified by contact type code and name. Two checks run in
 * order inside one unit-of-work call: first the supplier, then that contact. If either check
 * fails, it throws before the deletion is reached.
 */
using Microsoft.Extensions.DependencyInjection;
using Dalrazo.Bd.Servicios;
using Dalrazo.CasosDeUso.Atributos;
using Dalrazo.CasosDeUso.Excepciones;
using Dalrazo.Salesforce.Api.CasosDeUso.Abstracciones.Proveedores;
using Dalrazo.Salesforce.Api.Repositorios.Abstracciones;

namespace Dalrazo.Salesforce.Api.CasosDeUso.Proveedores;

/// <summary>
/// Caso de uso encargado de eliminar el contacto de un proveedor.
/// </summary>
[CasoDeUso(typeof(IProveedoresEliminaContacto), ServiceLifetime.Scoped)]
public class ProveedoresEliminaContacto : IProveedoresEliminaContacto
{
    private readonly IUnidadDeTrabajo unidadDeTrabajo;
    private readonly IRepositorioDeProveedores repositorio;

    /// <inheritdoc cref="IProveedoresEliminaContacto" />
    public ProveedoresEliminaContacto(IUnidadDeTrabajo p_unidadDeTrabajo, IRepositorioDeProveedores repositorio)
    {
        unidadDeTrabajo = p_unidadDeTrabajo;
        this.repositorio = repositorio;
    }

    public void Ejecuta(string p_empgrupo_cod, int p_ggclipr_cod, string p_contactip_cod, string p_nombre, string p_emp_cod)
    {
        unidadDeTrabajo.Ejecuta(() =>
        {
            // A missing supplier gives NoExisteException with the Proveedor message; any other
            // value that is not Correcto gives NotSupportedException, and the contact is never
            // checked.
            var verificacionProveedores = repositorio.VerificaProveedor(p_empgrupo_cod, p_ggclipr_cod);
            if (verificacionProveedores != IRepositorioDeProveedores.VerificacionDatos.Correcto)
                throw verificacionProveedores switch
                {
                    IRepositorioDeProveedores.VerificacionDatos.NoExisteProveedor => new NoExisteException(Recursos.Proveedores.ProveedoresEliminaContacto.Proveedor),
                    _ => new NotSupportedException()
                };

            // The contact result uses the same VerificacionDatos enum. A NoExisteProveedor value
            // here is reported with the Contacto message instead, which tells it apart from the
            // supplier failure above.
            var verificacionContacto = repositorio.VerificaContactoProveedor(p_empgrupo_cod, p_ggclipr_cod, p_contactip_cod, p_nombre);
            if (verificacionContacto != IRepositorioDeProveedores.VerificacionDatos.Correcto)
                throw verificacionContacto switch
                {
                    IRepositorioDeProveedores.VerificacionDatos.NoExisteProveedor => new NoExisteException(Recursos.Proveedores.ProveedoresEliminaContacto.Contacto),
                    _ => new NotSupportedException()
                };

            // p_emp_cod is used only by the deletion; neither check receives it.
            repositorio.EliminaContacto(p_empgrupo_cod, p_ggclipr_cod, p_contactip_cod, p_nombre, p_emp_cod);
        });
    }
}
