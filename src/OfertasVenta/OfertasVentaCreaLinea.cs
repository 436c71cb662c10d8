/*
 * Adds one line to a chapter of an existing offer revision and returns the line's number and
 * amounts as stored. The use case runs no checks of its own. CreaLinea receives every argument
 * inside the unit-of-work delegate, and its LineaCreada result is trimmed to a smaller response.
 */
using Microsoft.Extensions.DependencyInjection;
using Dalrazo.Bd.Servicios;
using Dalrazo.CasosDeUso.Atributos;
using Dalrazo.Salesforce.Api.CasosDeUso.Abstracciones.OfertasVenta;
using Dalrazo.Salesforce.Api.Repositorios.Abstracciones;

namespace Dalrazo.Salesforce.Api.CasosDeUso.OfertasVenta;

[CasoDeUso(typeof(IOfertasVentaCreaLinea), ServiceLifetime.Scoped)]
public class OfertasVentaCreaLinea : IOfertasVentaCreaLinea
{
    private readonly IUnidadDeTrabajo unidadDeTrabajo;
    private readonly IRepositorioDeOfertasVenta repositoriodeOfertasVenta;

    public OfertasVentaCreaLinea(
        IUnidadDeTrabajo p_unidadDeTrabajo,
        IRepositorioDeOfertasVenta repositoriodeOfertasVenta)
    {
        unidadDeTrabajo = p_unidadDeTrabajo;
        this.repositoriodeOfertasVenta = repositoriodeOfertasVenta;
    }

    public IOfertasVentaCreaLinea.Linea Ejecuta(
        string p_empgrupo_cod,
        string p_emp_cod,
        string p_ggofetip_cod,
        int p_n_ofe,
        int p_n_revision,
        int p_capitulo,
        string p_sf_ggofelin,
        string p_gaart_cod,
        string p_descrip,
        string? p_gaalmnom_cod,
        decimal p_c_uni1,
        decimal? p_pr_precio,
        decimal? p_pj_dtomed,
        string? p_obser,
        DateTime? p_f_entrprev,
        IDictionary<string, string>? p_ggofelcla,
        IDictionary<string, string>? p_ggofelobs)
    {
        // The response is built from LineaCreada rather than from the arguments, so N_lin and
        // I_netoext, which are not inputs, come from the repository.
        IRepositorioDeOfertasVenta.LineaCreada linea = unidadDeTrabajo.Ejecuta(() =>
        {
            return repositoriodeOfertasVenta.CreaLinea(
                p_empgrupo_cod,
                p_emp_cod,
                p_ggofetip_cod,
                p_n_ofe,
                p_n_revision,
                p_capitulo,
                p_sf_ggofelin,
                p_gaart_cod,
                p_descrip,
                p_gaalmnom_cod,
                p_c_uni1,
                p_pr_precio,
                p_pj_dtomed,
                p_obser,
                p_f_entrprev,
                p_ggofelcla,
                p_ggofelobs);
        });

        // Only six fields are returned. The description, observations, delivery date and the two
        // dictionaries given by the caller are not echoed.
        return new IOfertasVentaCreaLinea.Linea(
            linea.N_lin,
            linea.Gaart_cod,
            linea.C_uni1,
            linea.Pr_precio,
            linea.Pj_dtomed,
            linea.I_netoext);
    }
}
