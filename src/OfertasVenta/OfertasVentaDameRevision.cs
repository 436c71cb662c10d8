/*
 * Fetches a single revision of an offer and maps it to the response type. Inside the unit of work
 * it first verifies the revision with read permission and reads it only when that check returns
 * Ok. The mapping runs after the unit of work has returned the repository object. A NoExisteOferta
 * result is reported as NoExisteException carrying the revision text from the resources.
 */
using Microsoft.Extensions.DependencyInjection;
using Dalrazo.Bd.Servicios;
using Dalrazo.CasosDeUso.Atributos;
using Dalrazo.CasosDeUso.Excepciones;
using Dalrazo.Salesforce.Api.CasosDeUso.Abstracciones.OfertasVenta;
using Dalrazo.Salesforce.Api.Repositorios.Abstracciones;
using OfertasVentaDameRevisionTextos = Dalrazo.Salesforce.Api.CasosDeUso.Recursos.OfertasVenta.OfertasVentaDameRevision;





namespace Dalrazo.Salesforce.Api.CasosDeUso.OfertasVenta
{
  /// <summary>
  /// Implementación de <see cref="IOfertasVentaDameRevision"/>.
  /// </summary>
  [CasoDeUso(typeof(IOfertasVentaDameRevision), ServiceLifetime.Scoped)]
  public class OfertasVentaDameRevision : IOfertasVentaDameRevision
  {
    private readonly IUnidadDeTrabajo unidadDeTrabajo;
    private readonly IRepositorioDeOfertasVenta repositorio;

    public OfertasVentaDameRevision (IUnidadDeTrabajo p_unidadDeTrabajo, IRepositorioDeOfertasVenta p_repositorio)
    {
      unidadDeTrabajo = p_unidadDeTrabajo;
      repositorio = p_repositorio;
    }

    public IOfertasVentaDameRevision.OfertasVentaDameRevisionRespuestaOkRevision Ejecuta (string p_empgrupo_cod, string p_emp_cod, string p_ggofetip_cod, int p_n_ofe, int p_n_revision)
    {
      Dalrazo.Salesforce.Api.Repositorios.Abstracciones.IRepositorioDeOfertasVenta.Oferta oferta = unidadDeTrabajo.Ejecuta(() =>
      {
        switch (repositorio.VerificaRevision(p_empgrupo_cod, p_emp_cod, p_ggofetip_cod, p_n_ofe, p_n_revision, IRepositorioDeOfertasVenta.Permite.Lectura))
        {
          case IRepositorioDeOfertasVenta.VerificacionOferta.NoExisteOferta:
            throw new NoExisteException(OfertasVentaDameRevisionTextos.Revision);
          case IRepositorioDeOfertasVenta.VerificacionOferta.Ok: return repositorio.DameRevision(p_empgrupo_cod, p_emp_cod, p_ggofetip_cod, p_n_ofe, p_n_revision);
          // Any other verification result throws NotSupportedException before the revision is
          // read.
          default: throw new NotSupportedException();
        }
      });

      return MapeaOferta(oferta);
    }

    /// <summary>
    /// Uses the same field mapping as the list and revisions use cases. The numeric and date fields
    /// read through Value throw InvalidOperationException when null, while the null-forgiving
    /// currency and state codes and the optional fields pass a null through.
    /// </summary>
    private static IOfertasVentaDameRevision.OfertasVentaDameRevisionRespuestaOkRevision MapeaOferta(IRepositorioDeOfertasVenta.Oferta p_oferta)
    {
      return
      new(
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
