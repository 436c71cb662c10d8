/*
 * Reads one provider contact identified by group, provider code, contact code and name. Inside
 * `unidadDeTrabajo.Ejecuta`, the contact is checked with the same four keys. NoExiste throws a
 * NoExisteException carrying the Contacto resource text, and other non-Ok values throw
 * NotSupportedException. `DameContacto` is called only after Ok, and its fields are copied into
 * the response outside the lambda.
 */
using Microsoft.Extensions.DependencyInjection;
using Dalrazo.Bd.Servicios;
using Dalrazo.CasosDeUso.Atributos;
using Dalrazo.CasosDeUso.Excepciones;
using Dalrazo.Salesforce.Api.CasosDeUso.Abstracciones.Proveedores;
using Dalrazo.Salesforce.Api.Repositorios.Abstracciones;

namespace Dalrazo.Salesforce.Api.CasosDeUso.Proveedores;

/// <summary>Implementación del caso de uso: Dame un contacto.</summary>
[CasoDeUso(typeof(IProveedoresDameContacto), ServiceLifetime.Scoped)]
public class ProveedoresDameContacto : IProveedoresDameContacto
{
    private readonly IUnidadDeTrabajo unidadDeTrabajo;
    private readonly IRepositorioDeProveedores repositorio;

    public ProveedoresDameContacto(IUnidadDeTrabajo p_unidadDeTrabajo, IRepositorioDeProveedores p_repositorio) {
        this.unidadDeTrabajo = p_unidadDeTrabajo;
        this.repositorio = p_repositorio;
    }

    public IProveedoresDameContacto.ProveedoresDameContactoRespuestaOkContacto Ejecuta(string p_empgrupo_cod, int p_ggclipr_cod, string p_contactip_cod, string p_nombre) {
        IRepositorioDeProveedores.Contacto contacto = this.unidadDeTrabajo.Ejecuta(() => {
            // Only this contact-with-provider check runs here, so unlike the update path there is
            // no separate error text for a missing provider.
            IRepositorioDeProveedores.VerificacionDatos verificacionContacto = this.repositorio.VerificaContactoProveedor(p_empgrupo_cod, p_ggclipr_cod, p_contactip_cod, p_nombre);
            switch (verificacionContacto) {
                case IRepositorioDeProveedores.VerificacionDatos.Ok: break;
                case IRepositorioDeProveedores.VerificacionDatos.NoExiste: throw new NoExisteException(Recursos.Proveedores.ProveedoresDameContacto.Contacto);
                default: throw new NotSupportedException();
            }
            return this.repositorio.DameContacto(p_empgrupo_cod, p_ggclipr_cod, p_contactip_cod, p_nombre);
        });
        // Repository fields are mapped by position into the response constructor, so their order
        // must match its parameters.
        return new IProveedoresDameContacto.ProveedoresDameContactoRespuestaOkContacto(contacto.Sf_ggclicontdef, contacto.Contactip_cod, contacto.Nombre, contacto.Telefonos, contacto.Telefax, contacto.Email, contacto.Comentario, contacto.Telefmovil, contacto.Rsocdir_cod,null);
    }
}
