/*
 * Reads one address of an rsocial and maps it to the response record. Inside one unit-of-work call
 * it checks the rsocial (Existe, NoPermitido, NoExiste), then checks the address under that
 * rsocial, and only then loads it with DameDireccion. Each failed check throws before any read of
 * the address. The loaded Direccion leaves the lambda as its return value and is converted by
 * MapeaDireccion after the call has finished, so the mapping makes no repository calls.
 */
using Microsoft.Extensions.DependencyInjection;
using Dalrazo.Bd.Servicios;
using Dalrazo.Salesforce.Api.CasosDeUso.Abstracciones.Rsociales;
using Dalrazo.Salesforce.Api.Repositorios.Abstracciones;
using Dalrazo.CasosDeUso.Atributos;
using Dalrazo.CasosDeUso.Excepciones;

namespace Dalrazo.Salesforce.Api.CasosDeUso.Rsociales;

[CasoDeUso(typeof(IRsocialesDameDireccion), ServiceLifetime.Scoped)]
public class RsocialesDameDireccion : IRsocialesDameDireccion
{
    readonly IUnidadDeTrabajo unidadDeTrabajo;
    readonly IRepositorioDeRsocial repositorio;

    public RsocialesDameDireccion(IUnidadDeTrabajo p_unidadDeTrabajo, IRepositorioDeRsocial p_repositorio)
    {
        this.unidadDeTrabajo = p_unidadDeTrabajo;
        this.repositorio = p_repositorio;
    }

    /// <summary>
    /// Both codes are required. The rsocial code is used for both checks, and the pair identifies
    /// the address to load.
    /// </summary>
    public IRsocialesDameDireccion.RsocialesDameDireccionRespuestaOkDireccion Ejecuta( string p_rsocial_cod, string p_rsocdir_cod)
    {
        IRepositorioDeRsocial.Direccion direccion = unidadDeTrabajo.Ejecuta(() =>
        {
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

            // Runs only after the rsocial passed. A NoExiste here produces the same exception type
            // as a missing rsocial, so callers cannot tell the two apart by exception type.
            switch (repositorio.VerificaRsocdir(p_rsocial_cod, p_rsocdir_cod))
            {
                case IRepositorioDeRsocial.VerificacionRsocdir.Existe:
                    break;

                case IRepositorioDeRsocial.VerificacionRsocdir.NoExiste:
                    throw new NoExisteException();

                default:
                    throw new NotSupportedException();
            }

            // Reached only when both checks returned Existe; the Direccion becomes the value of
            // unidadDeTrabajo.Ejecuta.
            return repositorio.DameDireccion(p_rsocial_cod, p_rsocdir_cod);
        });

        // Mapping happens outside the unit-of-work call.
        return MapeaDireccion(direccion);
    }

 
    /// <summary>
    /// Copies each of the thirteen Direccion properties into the constructor argument with the
    /// matching name; no value is converted or defaulted.
    /// </summary>
    static IRsocialesDameDireccion.RsocialesDameDireccionRespuestaOkDireccion MapeaDireccion(IRepositorioDeRsocial.Direccion p_direccion)
    {
        return new IRsocialesDameDireccion.RsocialesDameDireccionRespuestaOkDireccion(
            rsocdir_cod: p_direccion.Rsocdir_cod,
            sf_rsocdir: p_direccion.Sf_rsocdir,
            rscodir_nom: p_direccion.Rscodir_nom,
            dir: p_direccion.Dir,
            cod_postal: p_direccion.Cod_postal,
            iso_cod: p_direccion.Iso_cod,
            provi_cod: p_direccion.Provi_cod,
            poblac_cod: p_direccion.Poblac_cod,
            poblac_nom: p_direccion.Poblac_nom,
            telefonos: p_direccion.Telefonos,
            telefax: p_direccion.Telefax,
            e_mail: p_direccion.E_mail,
            ggmenvio_cod: p_direccion.Ggmenvio_cod
        );
    }
}
