/*
 * Applies a JSON Patch update to one address of an rsocial. Inside a single unit-of-work call it
 * checks the rsocial first and then the address under it, and only then calls ActualizaDireccion.
 * A missing or forbidden rsocial is therefore reported before the address is looked up, and the
 * repository is asked to change nothing unless both checks return Existe.
 */
using Microsoft.Extensions.DependencyInjection;
using Dalrazo.Bd.Servicios;
using Dalrazo.Salesforce.Api.CasosDeUso.Abstracciones.Rsociales;
using Dalrazo.Salesforce.Api.Repositorios.Abstracciones;
using Dalrazo.CasosDeUso.Atributos;
using Dalrazo.CasosDeUso.Excepciones;
using Dalrazo.Jsons.Modelos;

namespace Dalrazo.Salesforce.Api.CasosDeUso.Rsocial;

[CasoDeUso(typeof(IRsocialesActualizaDireccion), ServiceLifetime.Scoped)]
public class RsocialesActualizaDireccion : IRsocialesActualizaDireccion
{
    readonly IUnidadDeTrabajo unidadDeTrabajo;
    readonly IRepositorioDeRsocial repositorio;

    public RsocialesActualizaDireccion(IUnidadDeTrabajo p_unidadDeTrabajo, IRepositorioDeRsocial p_repositorio)
    {
        this.unidadDeTrabajo = p_unidadDeTrabajo;
        this.repositorio = p_repositorio;
    }

    /// <summary>
    /// p_peticion may be null and is forwarded unchanged to ActualizaDireccion, with no check here.
    /// </summary>
    public void Ejecuta(string p_rsocial_cod, string p_rsocdir_cod, JsonPatchOperacion[]? p_peticion)
    {
        unidadDeTrabajo.Ejecuta(() =>
        {
            // Existe falls through; NoPermitido and NoExiste become the use-case exceptions, and
            // any other enum value raises NotSupportedException instead of passing silently.
            switch (repositorio.VerificaRsocial(p_rsocial_cod))
            {
                case IRepositorioDeRsocial.VerificacionRsocial.Existe:
                    break;

                case IRepositorioDeRsocial.VerificacionRsocial.NoPermitido:
                    throw new NoPermitidoException();

                case IRepositorioDeRsocial.VerificacionRsocial.NoExiste:
                    throw new NoExisteException();

                default:
                    throw new NotSupportedException();
            }

            // Keyed by both codes and reached only after the rsocial check passed; this enum has
            // no NoPermitido case handled here.
            switch (repositorio.VerificaRsocdir(p_rsocial_cod,p_rsocdir_cod))
            {
                case IRepositorioDeRsocial.VerificacionRsocdir.Existe:
                    break;

                case IRepositorioDeRsocial.VerificacionRsocdir.NoExiste:
                    throw new NoExisteException();

                default:
                    throw new NotSupportedException();
            }

            // Reached only when both checks returned Existe.
            repositorio.ActualizaDireccion( p_rsocial_cod , p_rsocdir_cod, p_peticion);
        });
    }
}
