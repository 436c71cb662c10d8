/*
 * Applies JSON Patch operations to the header of one offer revision after two checks, all inside
 * one unit-of-work delegate. The company is verified first, then the revision is checked with the
 * ActualizaRevision permission. ActualizaOferta runs only when both return Ok, so a failed check
 * throws before the patch is applied.
 */
using Microsoft.Extensions.DependencyInjection;
using Dalrazo.Bd.Servicios;
using Dalrazo.CasosDeUso.Atributos;
using Dalrazo.CasosDeUso.Excepciones;
using Dalrazo.Jsons.Modelos;
using Dalrazo.Salesforce.Api.CasosDeUso.Abstracciones.OfertasVenta;
using Dalrazo.Salesforce.Api.Repositorios.Abstracciones;

namespace Dalrazo.Salesforce.Api.CasosDeUso.OfertasVenta;

[CasoDeUso(typeof(IOfertasVentaActualizaRevision), ServiceLifetime.Scoped)]
public class OfertasVentaActualizaRevision : IOfertasVentaActualizaRevision
{
    private readonly IUnidadDeTrabajo unidadDeTrabajo;
    private readonly IRepositorioDeOfertasVenta repositorio;
    private readonly IRepositorioDeValidaciones repositorioDeValidaciones;
    public OfertasVentaActualizaRevision(
        IUnidadDeTrabajo p_unidadDeTrabajo,
        IRepositorioDeOfertasVenta p_repositorioDeOfertasVenta, 
        IRepositorioDeValidaciones p_repositorioDeValidaciones)
    {
        unidadDeTrabajo = p_unidadDeTrabajo;
        repositorio = p_repositorioDeOfertasVenta;
        repositorioDeValidaciones = p_repositorioDeValidaciones;
    }

    public void Ejecuta(
        string p_empgrupo_cod,
        string p_emp_cod,
        string p_ggofetip_cod,
        int p_n_ofe,
        int p_n_revision,
        JsonPatchOperacion[] p_peticion)
    {
        unidadDeTrabajo.Ejecuta(() =>
        {
            // A missing company becomes NoExisteException. Every other non-Ok result becomes
            // NotSupportedException, so any new enum value surfaces as that exception until a case
            // is added here.
            IRepositorioDeValidaciones.VerificacionDatos verificacionEmpresa = repositorioDeValidaciones.VerificaEmpresa(
                p_empgrupo_cod,
                p_emp_cod);

            if (verificacionEmpresa != IRepositorioDeValidaciones.VerificacionDatos.Ok)
            {
                switch (verificacionEmpresa)
                {
                    case IRepositorioDeValidaciones.VerificacionDatos.NoExisteEmpresa:
                        throw new NoExisteException();

                    default:
                        throw new NotSupportedException();
                }
            }

            // The revision number and the ActualizaRevision permission go to the repository
            // together, and it answers with a single VerificacionOferta value. Only NoExiste maps
            // to NoExisteException; any other non-Ok value maps to NotSupportedException.
            IRepositorioDeOfertasVenta.VerificacionOferta verificacionOferta =
                repositorio.VerificaUltimaRevision(
                    p_empgrupo_cod,
                    p_emp_cod,
                    p_ggofetip_cod,
                    p_n_ofe,
                    p_n_revision,
                    IRepositorioDeOfertasVenta.Permite.ActualizaRevision);

            if (verificacionOferta != IRepositorioDeOfertasVenta.VerificacionOferta.Ok)
            {
                switch (verificacionOferta)
                {
                    case IRepositorioDeOfertasVenta.VerificacionOferta.NoExiste:
                        throw new NoExisteException();

                    default:
                        throw new NotSupportedException();
                }
            }


             // This call is reached only after both checks returned Ok, and the patch targets the
             // revision given by p_n_revision.
             repositorio.ActualizaOferta(
                p_empgrupo_cod,
                p_emp_cod,
                p_ggofetip_cod,
                p_n_ofe,
                p_n_revision,
                p_peticion);
        });
    }
}
