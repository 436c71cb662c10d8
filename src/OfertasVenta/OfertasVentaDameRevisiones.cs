/*
 * Lists the revisions of an offer, filtered, ordered and paged as requested. Within one unit of
 * work it checks with read permission that the offer exists, and only then queries the revisions
 * and maps each one. When the offer does not exist it throws NoExisteException carrying the offer
 * text from the resources. Because the mapping and ToArray run inside the callback, the results
 * are fully read before the unit of work returns.
 */
using Microsoft.Extensions.DependencyInjection;
using Dalrazo.Bd.Servicios;
using Dalrazo.CasosDeUso.Atributos;
using Dalrazo.CasosDeUso.Excepciones;
using Dalrazo.Filtros;
using Dalrazo.Salesforce.Api.CasosDeUso.Abstracciones.OfertasVenta;
using Dalrazo.Salesforce.Api.Repositorios.Abstracciones;
using OfertasVentaDameRevisionesTextos = Dalrazo.Salesforce.Api.CasosDeUso.Recursos.OfertasVenta.OfertasVentaDameRevisiones;





namespace Dalrazo.Salesforce.Api.CasosDeUso.OfertasVenta
{
  /// <summary>
  /// Implementación de <see cref="IOfertasVentaDameRevisiones"/>.
  /// </summary>
  [CasoDeUso(typeof(IOfertasVentaDameRevisiones), ServiceLifetime.Scoped)]
  public class OfertasVentaDameRevisiones : IOfertasVentaDameRevisiones
  {
    private readonly IUnidadDeTrabajo unidadDeTrabajo;
    private readonly IRepositorioDeOfertasVenta repositorio;

    public OfertasVentaDameRevisiones (IUnidadDeTrabajo p_unidadDeTrabajo, IRepositorioDeOfertasVenta p_repositorio)
    {
      unidadDeTrabajo = p_unidadDeTrabajo;
      repositorio = p_repositorio;
    }

    public IOfertasVentaDameRevisiones.OfertasVentaDameRevisionesRespuestaOkRevision[] Ejecuta (string p_empgrupo_cod, string p_emp_cod, string p_ggofetip_cod, int p_n_ofe, Condicion p_filtros, Ordenacion p_orden, int? p_pagina, int? p_elementos)
    {
      return unidadDeTrabajo.Ejecuta(() =>
      {
        // The check is made on the offer as a whole, with no revision number, because all of its
        // revisions are requested.
        switch (repositorio.VerificaOferta(p_empgrupo_cod, p_emp_cod, p_ggofetip_cod, p_n_ofe, IRepositorioDeOfertasVenta.Permite.Lectura))
        {
          case IRepositorioDeOfertasVenta.VerificacionOferta.NoExisteOferta:
            throw new NoExisteException(OfertasVentaDameRevisionesTextos.Oferta);
          case IRepositorioDeOfertasVenta.VerificacionOferta.Ok: break;
          // A verification result other than the two handled ones throws NotSupportedException, so
          // no revision query is made.
          default: throw new NotSupportedException();
        }

        return
          repositorio.DameRevisiones(p_empgrupo_cod, p_emp_cod, p_ggofetip_cod, p_n_ofe, p_filtros, p_orden, p_pagina, p_elementos)
            .Select(v => MapeaOferta(v))
            .ToArray();
      });
    }

    /// <summary>
    /// A null N_ofe, F_ofe, I_linext, I_ofeext or N_revision throws InvalidOperationException
    /// through Value. The other fields are passed through unchanged.
    /// </summary>
    private static IOfertasVentaDameRevisiones.OfertasVentaDameRevisionesRespuestaOkRevision MapeaOferta (IRepositorioDeOfertasVenta.Oferta p_oferta)
    {
      return
      new IOfertasVentaDameRevisiones.OfertasVentaDameRevisionesRespuestaOkRevision(
        p_oferta.Ggofetip_cod,
        p_oferta.N_ofe!.Value,
        p_oferta.F_ofe!.Value,
        p_oferta.Atte,
        p_oferta.I_linext!.Value,
        p_oferta.I_ofeext!.Value,
        p_oferta.Monedas_cod!,
        p_oferta.Ggestado_cod!,
        p_oferta.N_revision!.Value,
        p_oferta.F_caducidad,
        p_oferta.Sf_quote,
        p_oferta.Sf_ggclipr,
        p_oferta.Ggcliclasi,
        p_oferta.Ggcliprobs
      );
    }
  }
}
