/*
 * Returns a page of a company's offers, filtered and ordered as requested, each mapped to the list
 * response type. The query, the mapping and ToArray all run inside the unit of work callback, so
 * every offer is read and converted before the unit of work returns. No verification step runs
 * before the query.
 */
using Microsoft.Extensions.DependencyInjection;
using Dalrazo.Bd.Servicios;
using Dalrazo.CasosDeUso.Atributos;
using Dalrazo.Filtros;
using Dalrazo.Salesforce.Api.CasosDeUso.Abstracciones.OfertasVenta;
using Dalrazo.Salesforce.Api.Repositorios.Abstracciones;


namespace Dalrazo.Salesforce.Api.CasosDeUso.OfertasVenta
{
  /// <summary>
  /// Implementación de <see cref="IOfertasVentaDameLista"/>.
  /// </summary>
  [CasoDeUso(typeof(IOfertasVentaDameLista), ServiceLifetime.Scoped)]
  public class OfertasVentaDameLista : IOfertasVentaDameLista
  {
    private readonly IUnidadDeTrabajo unidadDeTrabajo;
    private readonly IRepositorioDeOfertasVenta repositorio;

    public OfertasVentaDameLista (IUnidadDeTrabajo p_unidadDeTrabajo, IRepositorioDeOfertasVenta p_repositorio)
    {
      unidadDeTrabajo = p_unidadDeTrabajo;
      repositorio = p_repositorio;
    }

    public IOfertasVentaDameLista.OfertasVentaDameListaRespuestaOkOferta[] Ejecuta (
      string p_empgrupo_cod, string p_emp_cod,
      Condicion p_filtros, Ordenacion p_orden, int? p_pagina, int? p_elementos
    )
    {
      return unidadDeTrabajo.Ejecuta(() =>
        repositorio
        .DameOfertas(p_empgrupo_cod, p_emp_cod, p_filtros, p_orden, p_pagina, p_elementos)
        .Select(v => MapeaOferta(v))
        .ToArray()
      );
    }

    /// <summary>
    /// N_ofe, F_ofe, I_linext, I_ofeext and N_revision are read through Value, so a null in any of
    /// them throws InvalidOperationException. Monedas_cod and Ggestado_cod are only marked
    /// non-null, and F_caducidad and the other fields may pass a null through.
    /// </summary>
    private static IOfertasVentaDameLista.OfertasVentaDameListaRespuestaOkOferta MapeaOferta (IRepositorioDeOfertasVenta.Oferta p_oferta)
    {
      return
      new IOfertasVentaDameLista.OfertasVentaDameListaRespuestaOkOferta(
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
