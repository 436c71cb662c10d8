/*
 * Updates the address data of an offer revision, and all of it runs inside a single unit-of-work
 * call. First the group and company pair must verify as correct. Then the given offer revision
 * must pass the repository's last-revision check. Only after both checks is the repository asked
 * to apply the JSON Patch operations. A failed check throws before the update line is reached, so
 * nothing is written unless both checks return Correcto.
 */
using Microsoft.Extensions.DependencyInjection;
using Dalrazo.Bd.Servicios;
using Dalrazo.CasosDeUso.Atributos;
using Dalrazo.CasosDeUso.Excepciones;
using Dalrazo.Salesforce.Api.CasosDeUso.Abstracciones.OfertasVenta;
using Dalrazo.Salesforce.Api.Repositorios.Abstracciones;
using Dalrazo.Utilidades;

namespace Dalrazo.Salesforce.Api.CasosDeUso.OfertasVenta;

/// <summary>
/// Caso de uso para actualizar el direcciones de una revisión de una oferta de venta.
/// </summary>
[CasoDeUso(typeof(IOfertasVentaActualizaDireccion), ServiceLifetime.Scoped)]
public class OfertasVentaActualizaDireccion : IOfertasVentaActualizaDireccion
{
    private readonly IUnidadDeTrabajo unidadDeTrabajo;
    public readonly IRepositorioDeOfertasVenta repositorio;
    private readonly IRepositorioDeValidaciones repositorioDeValidaciones;

    /// <inheritdoc cref="IOfertasVentaActualizaDireccion" />
    public OfertasVentaActualizaDireccion(IUnidadDeTrabajo p_unidadDeTrabajo, IRepositorioDeOfertasVenta p_repositorio, IRepositorioDeValidaciones p_repositorioDeValidaciones)
    {
        unidadDeTrabajo = p_unidadDeTrabajo;
        repositorio = p_repositorio;
        repositorioDeValidaciones = p_repositorioDeValidaciones;
    }

    /// <summary>
    /// p_peticion goes to the repository unchanged as the list of patch operations, while p_tipo is
    /// converted with ValorEnum first.
    /// </summary>
    public void Ejecuta(string p_empgrupo_cod, string p_emp_cod, string p_ggofetip_cod, int p_n_ofe, int p_n_revision, IOfertasVentaActualizaDireccion.OfertasVentaActualizaDirecciontipoParametro p_tipo, Jsons.Modelos.JsonPatchOperacion[] p_peticion)
    {
        unidadDeTrabajo.Ejecuta(() =>
        {
            var verificacionEmpresa = repositorioDeValidaciones.VerificaEmpresa(p_empgrupo_cod, p_emp_cod);
            // Only NoExisteEmpGrupo becomes NoExisteException; any other result that is not
            // Correcto is raised as NotSupportedException, and the offer check below is skipped.
            if (verificacionEmpresa != IRepositorioDeValidaciones.VerificacionDatos.Correcto)
                throw verificacionEmpresa switch
                {
                    IRepositorioDeValidaciones.VerificacionDatos.NoExisteEmpGrupo => new NoExisteException(),
                    _ => new NotSupportedException()
                };

            // The repository decides what counts as Correcto for this group, company, offer type,
            // offer number and revision; only NoExisteOferta maps to NoExisteException and any
            // other failing outcome to NotSupportedException.
            var verificacionOferta = repositorio.VerificaUltimaRevision(p_empgrupo_cod, p_emp_cod, p_ggofetip_cod, p_n_ofe, p_n_revision);
            if (verificacionOferta != IRepositorioDeOfertasVenta.VerificacionOferta.Correcto)
                throw verificacionOferta switch
                {
                    IRepositorioDeOfertasVenta.VerificacionOferta.NoExisteOferta => new NoExisteException(),
                    _ => new NotSupportedException()
                };

            repositorio.ActualizaDireccion(p_empgrupo_cod, p_emp_cod, p_ggofetip_cod, p_n_ofe, p_n_revision, p_tipo.ValorEnum(), p_peticion);
        });
    }
}
