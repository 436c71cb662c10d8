/*
 * Applies a set of JSON Patch operations to one line of a sales offer, identified by group,
 * company, offer type, offer number, revision, chapter and line number. The use case runs no
 * checks of its own and passes everything to the repository inside the unit of work.
 */
using Microsoft.Extensions.DependencyInjection;
using Dalrazo.Bd.Servicios;
using Dalrazo.CasosDeUso.Atributos;
using Dalrazo.Salesforce.Api.CasosDeUso.Abstracciones.OfertasVenta;
using Dalrazo.Salesforce.Api.Repositorios.Abstracciones;

namespace Dalrazo.Salesforce.Api.CasosDeUso.OfertasVenta;

[CasoDeUso(typeof(IOfertasVentaActualizaLinea), ServiceLifetime.Scoped)]
public class OfertasVentaActualizaLinea : IOfertasVentaActualizaLinea
{
    private readonly IUnidadDeTrabajo unidadDeTrabajo;
    private readonly IRepositorioDeOfertasVenta repositorio;
    public OfertasVentaActualizaLinea(
        IUnidadDeTrabajo p_unidadDeTrabajo,
        IRepositorioDeOfertasVenta repositorio)
    {
        unidadDeTrabajo = p_unidadDeTrabajo;
        this.repositorio = repositorio;
    }

    public void Ejecuta(
        string p_empgrupo_cod,
        string p_emp_cod,
        string p_ggofetip_cod,
        int p_n_ofe,
        int p_n_revision,
        int p_capitulo,
        int p_n_lin,
        Jsons.Modelos.JsonPatchOperacion[] p_peticion)
    {
        // The repository call is the whole body of the delegate, so ActualizaLinea alone decides
        // what happens when the line does not exist.
        unidadDeTrabajo.Ejecuta(() =>
        {
             repositorio.ActualizaLinea(
                p_empgrupo_cod,
                p_emp_cod,
                p_ggofetip_cod,
                p_n_ofe,
                p_n_revision,
                p_capitulo,
                p_n_lin,
                p_peticion);
        });
    }
}
