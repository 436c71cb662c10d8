/*
 * Applies a JSON Patch to one contact of a provider after two checks run in order inside
 * `unidadDeTrabajo.Ejecuta`: first the provider by group and code, then the contact by group,
 * provider, contact code and name. Each NoExiste throws a NoExisteException with its own resource
 * text, Proveedor or Contacto, so the caller can tell which lookup failed. Any other value throws
 * NotSupportedException. Only when both checks return Ok does `ActualizaContacto` run.
 */
using Microsoft.Extensions.DependencyInjection;
using Dalrazo.Bd.Servicios;
using Dalrazo.CasosDeUso.Atributos;
using Dalrazo.CasosDeUso.Excepciones;
using Dalrazo.Salesforce.Api.CasosDeUso.Abstracciones.Proveedores;
using Dalrazo.Salesforce.Api.Repositorios.Abstracciones;
using Dalrazo.Jsons.Modelos;

namespace Dalrazo.Salesforce.Api.CasosDeUso.Proveedores;

/// <summary>Implementación del caso de uso: Actualiza un contacto de un proveedor.</summary>
[CasoDeUso(typeof(IProveedoresActualizaContacto), ServiceLifetime.Scoped)]
public class ProveedoresActualizaContacto : IProveedoresActualizaContacto
{
    private readonly IUnidadDeTrabajo unidadDeTrabajo;
    private readonly IRepositorioDeProveedores repositorio;

    public ProveedoresActualizaContacto(IUnidadDeTrabajo p_unidadDeTrabajo, IRepositorioDeProveedores p_repositorio) {
        this.unidadDeTrabajo = p_unidadDeTrabajo;
        this.repositorio = p_repositorio;
    }

    public void Ejecuta(string p_empgrupo_cod, int p_ggclipr_cod, string p_contactip_cod, string p_nombre, string p_emp_cod, JsonPatchOperacion[] p_peticion) {
        this.unidadDeTrabajo.Ejecuta(() => {
            // The provider is checked first, so a missing provider is reported as such even when
            // the contact is missing too.
            IRepositorioDeProveedores.VerificacionDatos verificacionProveedor = this.repositorio.VerificaProveedor(p_empgrupo_cod, p_ggclipr_cod);
            switch (verificacionProveedor) {
                case IRepositorioDeProveedores.VerificacionDatos.Ok: break;
                case IRepositorioDeProveedores.VerificacionDatos.NoExiste: throw new NoExisteException(Recursos.Proveedores.ProveedoresActualizaContacto.Proveedor);
                default: throw new NotSupportedException();
            }
            IRepositorioDeProveedores.VerificacionDatos verificacionContacto = this.repositorio.VerificaContactoProveedor(p_empgrupo_cod,p_ggclipr_cod,p_contactip_cod, p_nombre);
            switch (verificacionContacto) {
                case IRepositorioDeProveedores.VerificacionDatos.Ok: break;
                case IRepositorioDeProveedores.VerificacionDatos.NoExiste: throw new NoExisteException(Recursos.Proveedores.ProveedoresActualizaContacto.Contacto);
                default: throw new NotSupportedException();
            }
            // The company code arrives fifth in `Ejecuta` but is passed second here, before
            // provider, contact code and name.
            this.repositorio.ActualizaContacto(p_empgrupo_cod, p_emp_cod, p_ggclipr_cod, p_contactip_cod, p_nombre, p_peticion);
        });
    }
}
