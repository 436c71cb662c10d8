/*
 * Reads one offer line by its full key, from group down to chapter and line number, and maps it to
 * the response. Unlike the header lookup, there is no existence check before DameLinea, so a
 * missing line is handled however the repository handles it.
 */
using Microsoft.Extensions.DependencyInjection;
using Dalrazo.Bd.Servicios;
using Dalrazo.CasosDeUso.Atributos;
using Dalrazo.Salesforce.Api.CasosDeUso.Abstracciones.OfertasVenta;
using Dalrazo.Salesforce.Api.Repositorios.Abstracciones;

namespace Dalrazo.Salesforce.Api.CasosDeUso.OfertasVenta;

[CasoDeUso(typeof(IOfertasVentaDameLinea), ServiceLifetime.Scoped)]
public class OfertasVentaDameLinea : IOfertasVentaDameLinea
{
    private readonly IUnidadDeTrabajo unidadDeTrabajo;
    private readonly IRepositorioDeOfertasVenta repositorio;

    public OfertasVentaDameLinea(
        IUnidadDeTrabajo p_unidadDeTrabajo,
        IRepositorioDeOfertasVenta p_repositorio)
    {
        unidadDeTrabajo = p_unidadDeTrabajo;
        repositorio = p_repositorio;
    }

    public IOfertasVentaDameLinea.OfertasVentaDameLineaRespuestaOkLinea Ejecuta(
        string p_empgrupo_cod,
        string p_emp_cod,
        string p_ggofetip_cod,
        int p_n_ofe,
        int p_n_revision,
        int p_capitulo,
        int p_n_lin)
    {
        // The repository record comes back from the delegate, and the mapping runs after it,
        // outside the unit of work.
        var linea = unidadDeTrabajo.Ejecuta(() =>
        {
            return repositorio.DameLinea(
                p_empgrupo_cod,
                p_emp_cod,
                p_ggofetip_cod,
                p_n_ofe,
                p_n_revision,
                p_capitulo,
                p_n_lin);
        });

        return MapeaLinea(linea);
    }

    /// <summary>
    /// N_lin, C_uni1, Pr_precio, I_netoext and I_brutoemp must be set, because .Value throws
    /// InvalidOperationException on null. Pj_dtomed is passed as is and may stay null in the
    /// response.
    /// </summary>
    private static IOfertasVentaDameLinea.OfertasVentaDameLineaRespuestaOkLinea MapeaLinea(IRepositorioDeOfertasVenta.Linea p_linea)
    {
        return new IOfertasVentaDameLinea.OfertasVentaDameLineaRespuestaOkLinea(
            p_linea.N_lin!.Value,
            p_linea.Descrip,
            p_linea.Pj_dtomed,
            p_linea.C_uni1!.Value,
            p_linea.Pr_precio!.Value,
            p_linea.I_netoext!.Value,
            p_linea.I_brutoemp!.Value,
            p_linea.Gaart_cod,
            p_linea.Sf_ggofelin,
            p_linea.Ggofelcla,
            p_linea.Ggofelobs);
    }
}
