/*
 * Creates a contact under a provider and returns nothing. Inside `unidadDeTrabajo.Ejecuta`, the
 * provider is checked by group and code, then the contact code on its own. Each NoExiste gives a
 * NoExisteException with no message, and other values give NotSupportedException. `CreaContacto`
 * runs only when both checks return Ok.
 */
using Microsoft.Extensions.DependencyInjection;
using Dalrazo.Bd.Servicios;
using Dalrazo.CasosDeUso.Atributos;
using Dalrazo.CasosDeUso.Excepciones;
using Dalrazo.Salesforce.Api.CasosDeUso.Abstracciones.Proveedores;
using Dalrazo.Salesforce.Api.Repositorios.Abstracciones;

namespace Dalrazo.Salesforce.Api.CasosDeUso.Proveedores;

/// <summary>Implementación del caso de uso: Crea un contacto de un proveedor.</summary>
[CasoDeUso(typeof(IProveedoresCreaContacto), ServiceLifetime.Scoped)]
public class ProveedoresCreaContacto : IProveedoresCreaContacto
{
    private readonly IUnidadDeTrabajo unidadDeTrabajo;
    private readonly IRepositorioDeProveedores repositorio;

    public ProveedoresCreaContacto(IUnidadDeTrabajo p_unidadDeTrabajo, IRepositorioDeProveedores p_repositorio) {
        this.unidadDeTrabajo = p_unidadDeTrabajo;
        this.repositorio = p_repositorio;
    }

    public void Ejecuta(string p_empgrupo_cod, int p_ggclipr_cod, string p_emp_cod, string p_sf_cod, string p_contactip_cod, string p_nombre, string p_telefonos, string p_telefax, string p_e_mail, string p_comentario, string p_telefmovil, string p_rsocdir_cod, IDictionary<string,string?>? p_rsoccontacla) {
        this.unidadDeTrabajo.Ejecuta(() => {
            IRepositorioDeProveedores.VerificacionDatos verificacionProveedor = this.repositorio.VerificaProveedor(p_empgrupo_cod, p_ggclipr_cod);
            switch (verificacionProveedor) {
                case IRepositorioDeProveedores.VerificacionDatos.Ok: break;
                case IRepositorioDeProveedores.VerificacionDatos.NoExiste: throw new NoExisteException();
                default: throw new NotSupportedException();
            }
            // Unlike the provider check, this one is given only `p_contactip_cod`, with no group
            // or provider. Creation goes ahead only when it returns Ok; NoExiste stops it with an
            // exception.
            IRepositorioDeProveedores.VerificacionDatos verificacionContacto = this.repositorio.VerificaContacto(p_contactip_cod);
            switch (verificacionContacto) {
                case IRepositorioDeProveedores.VerificacionDatos.Ok: break;
                case IRepositorioDeProveedores.VerificacionDatos.NoExiste: throw new NoExisteException();
                default: throw new NotSupportedException();
            }
            // The classification dictionary `p_rsoccontacla` may be null and is passed on as it
            // is.
            this.repositorio.CreaContacto(p_empgrupo_cod, p_ggclipr_cod, p_emp_cod, p_sf_cod, p_contactip_cod, p_nombre, p_telefonos, p_telefax, p_e_mail, p_comentario, p_telefmovil, p_rsocdir_cod, p_rsoccontacla);
        });
    }
}
