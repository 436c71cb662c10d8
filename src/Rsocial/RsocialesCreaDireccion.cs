/*
 * Creates a new address for an rsocial and returns the identifier produced by the repository.
 * Inside one unit-of-work call it checks the rsocial, throwing NoPermitidoException or
 * NoExisteException, and then passes every address field to CreaDireccion. The string that call
 * returns is carried out of the lambda and wrapped in the response record. No address check runs,
 * since no address code is passed in.
 */
using Microsoft.Extensions.DependencyInjection;
using Dalrazo.Bd.Servicios;
using Dalrazo.Salesforce.Api.CasosDeUso.Abstracciones.Rsociales;
using Dalrazo.Salesforce.Api.Repositorios.Abstracciones;
using Dalrazo.CasosDeUso.Atributos;
using Dalrazo.CasosDeUso.Excepciones;


namespace Dalrazo.Salesforce.Api.CasosDeUso.Rsocial;

[CasoDeUso(typeof(IRsocialesCreaDireccion), ServiceLifetime.Scoped)]
public class RsocialesCreaDireccion : IRsocialesCreaDireccion
{
    readonly IUnidadDeTrabajo unidadDeTrabajo;
    readonly IRepositorioDeRsocial repositorio;

    public RsocialesCreaDireccion(IUnidadDeTrabajo p_unidadDeTrabajo, IRepositorioDeRsocial p_repositorio)
    {
        this.unidadDeTrabajo = p_unidadDeTrabajo;
        this.repositorio = p_repositorio;
    }

    /// <summary>
    /// The address fields arrive as separate strings and go to CreaDireccion in the same order.
    /// None of them is validated here.
    /// </summary>
    public IRsocialesCreaDireccion.RsocialesCreaDireccionesRespuestaCreadoDireccion Ejecuta( string p_rsocial_cod, string p_sf_rsocdir, string p_rscodir_nom, string p_dir, string p_cod_postal, string p_iso_cod, string p_provi_cod, string p_poblac_cod, string p_poblac_nom, string p_telefonos, string p_telefax, string p_e_mail, string p_ggmenvio_cod)
    {
        // unidadDeTrabajo.Ejecuta returns the lambda's result, so id holds the repository's
        // identifier once the call completes.
        string id = unidadDeTrabajo.Ejecuta(() =>
        {
            switch (repositorio.VerificaRsocial(p_rsocial_cod))
            {
                case IRepositorioDeRsocial.VerificacionRsocial.Existe:
                    break;
 
                case IRepositorioDeRsocial.VerificacionRsocial.NoPermitido:
                    throw new NoPermitidoException();

                case IRepositorioDeRsocial.VerificacionRsocial.NoExiste:
                    throw new NoExisteException();
                // Any verification value beyond the three handled ones raises
                // NotSupportedException.
                default:
                    throw new NotSupportedException();
            }

            return repositorio.CreaDireccion(p_rsocial_cod, p_sf_rsocdir, p_rscodir_nom, p_dir, p_cod_postal, p_iso_cod, p_provi_cod, p_poblac_cod, p_poblac_nom, p_telefonos, p_telefax, p_e_mail, p_ggmenvio_cod);
        });

        // Built after the unit-of-work call has returned, and carries only the new id.
        return new IRsocialesCreaDireccion.RsocialesCreaDireccionesRespuestaCreadoDireccion(id);
    }
}
