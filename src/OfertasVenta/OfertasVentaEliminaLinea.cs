/*
 * Deletes one line of an offer revision chapter by passing all seven identifying values to the
 * repository inside the unit of work. Unlike the other use cases shown, it runs no verification
 * step first, so what happens for a missing line is left to EliminarLinea.
 */
using Microsoft.Extensions.DependencyInjection;
using Dalrazo.Bd.Servicios;
using Dalrazo.CasosDeUso.Atributos;
using Dalrazo.Salesforce.Api.CasosDeUso.Abstracciones.OfertasVenta;
using Dalrazo.Salesforce.Api.Repositorios.Abstracciones;


namespace Dalrazo.Salesforce.Api.CasosDeUso.OfertasVenta
{
  /// <summary>
  /// Implementación de <see cref="IOfertasVentaEliminaLinea"/>.
  /// </summary>
  [CasoDeUso(typeof(IOfertasVentaEliminaLinea), ServiceLifetime.Scoped)]
  public class OfertasVentaEliminaLinea : IOfertasVentaEliminaLinea
  {
    private readonly IUnidadDeTrabajo unidadDeTrabajo;
    private readonly IRepositorioDeOfertasVenta repositorio;

    public OfertasVentaEliminaLinea (IUnidadDeTrabajo p_unidadDeTrabajo, IRepositorioDeOfertasVenta repositorio)
    {
      unidadDeTrabajo = p_unidadDeTrabajo;
      this.repositorio = repositorio;
    }

    public void Ejecuta (string p_empgrupo_cod, string p_emp_cod, string p_ggofetip_cod, int p_n_ofe, int p_n_revision, int p_capitulo, int p_n_lin)
    {
      unidadDeTrabajo.Ejecuta(() =>
        repositorio.EliminarLinea(p_empgrupo_cod, p_emp_cod, p_ggofetip_cod, p_n_ofe, p_n_revision, p_capitulo, p_n_lin)
      );
    }
  }
}
