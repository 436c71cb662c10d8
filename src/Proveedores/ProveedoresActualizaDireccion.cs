/*
 * Patches one address of a provider, chosen by an address type enum. Within
 * `unidadDeTrabajo.Ejecuta`, the provider's existence is checked for the group and code. NoExiste
 * raises a NoExisteException with no message, and other values raise NotSupportedException.
 * `ActualizaDireccion` is called only after Ok.
 */
using Microsoft.Extensions.DependencyInjection;
using Dalrazo.Bd.Servicios;
using Dalrazo.CasosDeUso.Atributos;
using Dalrazo.CasosDeUso.Excepciones;
using Dalrazo.Salesforce.Api.CasosDeUso.Abstracciones.Proveedores;
using Dalrazo.Salesforce.Api.Repositorios.Abstracciones;
using Dalrazo.Jsons.Modelos;
using Dalrazo.Utilidades;

namespace Dalrazo.Salesforce.Api.CasosDeUso.Proveedores;

/// <summary>Implementación del caso de uso: Actualiza una dirección de un proveedor.</summary>
[CasoDeUso(typeof(IProveedoresActualizaDireccion), ServiceLifetime.Scoped)]
public class ProveedoresActualizaDireccion : IProveedoresActualizaDireccion
{
    private readonly IUnidadDeTrabajo unidadDeTrabajo;
    private readonly IRepositorioDeProveedores repositorio;

    public ProveedoresActualizaDireccion(IUnidadDeTrabajo p_unidadDeTrabajo, IRepositorioDeProveedores p_repositorio) {
        this.unidadDeTrabajo = p_unidadDeTrabajo;
        this.repositorio = p_repositorio;
    }

    public void Ejecuta(string p_empgrupo_cod, string p_emp_cod, int p_ggclipr_cod, IProveedoresActualizaDireccion.ProveedoresActualizaDirecciontipoParametro p_tipo, JsonPatchOperacion[] p_peticion) {
        this.unidadDeTrabajo.Ejecuta(() => {
            IRepositorioDeProveedores.VerificacionDatos verificacionProveedor = this.repositorio.VerificaProveedor(p_empgrupo_cod, p_ggclipr_cod);
            switch (verificacionProveedor) {
                case IRepositorioDeProveedores.VerificacionDatos.Ok: break;
                case IRepositorioDeProveedores.VerificacionDatos.NoExiste: throw new NoExisteException();
                default: throw new NotSupportedException();
            }
            // The repository gets the value returned by `Enumeradores.ValorEnum(p_tipo)`, not the
            // enum itself, so the address type reaches it only in that converted form. The other
            // arguments keep the order in which they were received.
            this.repositorio.ActualizaDireccion(p_empgrupo_cod, p_emp_cod, p_ggclipr_cod, Enumeradores.ValorEnum(p_tipo), p_peticion);
        });
    }
}
