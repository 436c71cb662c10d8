/*
 * Deletes an offer revision after two checks made inside the same unit of work. It first verifies
 * that the company exists in the group, then verifies the revision through VerificaUltimaRevision.
 * The checks run in that order, and a failure of either throws NoExisteException before anything
 * is deleted. An unexpected check result throws NotSupportedException.
 */
using Microsoft.Extensions.DependencyInjection;
using Dalrazo.Bd.Servicios;
using Dalrazo.CasosDeUso.Atributos;
using Dalrazo.CasosDeUso.Excepciones;
using Dalrazo.Salesforce.Api.CasosDeUso.Abstracciones.OfertasVenta;
using Dalrazo.Salesforce.Api.Repositorios.Abstracciones;


namespace Dalrazo.Salesforce.Api.CasosDeUso.OfertasVenta
{
  /// <summary>
  /// Implementación de <see cref="IOfertasVentaEliminaRevision"/>.
  /// </summary>
  [CasoDeUso(typeof(IOfertasVentaEliminaRevision), ServiceLifetime.Scoped)]
  public class OfertasVentaEliminaRevision : IOfertasVentaEliminaRevision
  {
    private readonly IUnidadDeTrabajo unidadDeTrabajo;
    private readonly IRepositorioDeOfertasVenta repositorioDeOfertasventa;
    private readonly IRepositorioDeValidaciones repositorioDeValidaciones;

    public OfertasVentaEliminaRevision (IUnidadDeTrabajo p_unidadDeTrabajo, IRepositorioDeOfertasVenta p_repositorioDeOfertasventa, IRepositorioDeValidaciones p_repositorioDeValidaciones)
    {
      unidadDeTrabajo = p_unidadDeTrabajo;
      repositorioDeOfertasventa = p_repositorioDeOfertasventa;
      repositorioDeValidaciones = p_repositorioDeValidaciones;
    }

    public void Ejecuta(string p_empgrupo_cod, string p_emp_cod, string p_ggofetip_cod, int p_n_ofe, int p_n_revision)
    {
      unidadDeTrabajo.Ejecuta(() =>
      {
        switch(repositorioDeValidaciones.VerificaEmpresa(p_empgrupo_cod, p_emp_cod))
        {
          case IRepositorioDeValidaciones.VerificacionDatos.NoExisteEmpresa: throw new NoExisteException();
          case IRepositorioDeValidaciones.VerificacionDatos.Ok: break;
          default: throw new NotSupportedException();
        }

        // This check is reached only when the company exists. A NoExisteOferta result throws
        // NoExisteException without a message text, unlike the read use cases, which pass a text
        // from the resources.
        switch (repositorioDeOfertasventa.VerificaUltimaRevision(p_empgrupo_cod, p_emp_cod, p_ggofetip_cod, p_n_ofe, p_n_revision, IRepositorioDeOfertasVenta.Permite.Lectura))
        {
          case Repositorios.Abstracciones.IRepositorioDeOfertasVenta.VerificacionOferta.NoExisteOferta: throw new NoExisteException();
          case Repositorios.Abstracciones.IRepositorioDeOfertasVenta.VerificacionOferta.Ok: break;
          default: throw new NotSupportedException();
        }

        // BorrarOferta receives the revision number, so the deletion is keyed by the same five
        // values that were just verified.
        repositorioDeOfertasventa.BorrarOferta(p_empgrupo_cod, p_emp_cod, p_ggofetip_cod, p_n_ofe, p_n_revision);
      });
    }
  }
}
