/*
 * Returns one page of the lines of an offer revision chapter, filtered and ordered as requested,
 * each mapped to the response type. The repository query, the mapping and ToArray all run inside
 * the unit of work callback, so the sequence is fully enumerated before the unit of work returns.
 * No verification step runs before the query.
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
  /// Implementación de <see cref="IOfertasVentaDameLineas"/>.
  /// </summary>
  [CasoDeUso(typeof(IOfertasVentaDameLineas), ServiceLifetime.Scoped)]
  public class OfertasVentaDameLineas : IOfertasVentaDameLineas
  {
    private readonly IUnidadDeTrabajo unidadDeTrabajo;
    private readonly IRepositorioDeOfertasVenta repositorio;

    public OfertasVentaDameLineas (IUnidadDeTrabajo p_unidadDeTrabajo, IRepositorioDeOfertasVenta p_repositorio)
    {
      unidadDeTrabajo = p_unidadDeTrabajo;
      repositorio = p_repositorio;
    }

    public IOfertasVentaDameLineas.OfertasVentaDameLineasRespuestaOkLinea[] Ejecuta (
      string p_empgrupo_cod, string p_emp_cod, string p_ggofetip_cod, int p_n_ofe, int p_n_revision, int p_capitulo,
      Condicion p_filtros, Ordenacion p_orden, int? p_pagina, int? p_elementos
    )
    {
      return unidadDeTrabajo.Ejecuta(() =>
        repositorio.DameLineas(p_empgrupo_cod, p_emp_cod, p_ggofetip_cod, p_n_ofe, p_n_revision, p_capitulo, p_filtros, p_orden, p_pagina, p_elementos)
        .Select(v => MapeaLinea(v))
        .ToArray()
      );
    }

    /// <summary>
    /// N_lin, C_uni1, Pr_precio, I_netoext and I_brutoemp are unwrapped with Value, so a null in
    /// any of them throws InvalidOperationException. Descrip is only marked non-null, so a null
    /// there is passed through unchanged, as are the article code and the remaining fields.
    /// </summary>
    private static IOfertasVentaDameLineas.OfertasVentaDameLineasRespuestaOkLinea MapeaLinea (IRepositorioDeOfertasVenta.Linea p_linea)
    {
      return
      new IOfertasVentaDameLineas.OfertasVentaDameLineasRespuestaOkLinea(
        p_linea.N_lin!.Value,
        p_linea.Descrip!,
        p_linea.C_uni1!.Value,
        p_linea.Pr_precio!.Value,
        p_linea.I_netoext!.Value,
        p_linea.I_brutoemp!.Value,
        p_linea.Gaart_cod,
        p_linea.Sf_ggofelin,
        p_linea.Ggofelcla,
        p_linea.Ggofelobs
      );
    }
  }
}
