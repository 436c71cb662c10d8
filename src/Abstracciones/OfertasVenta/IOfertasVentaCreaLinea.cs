namespace Dalrazo.Salesforce.Api.CasosDeUso.Abstracciones.OfertasVenta;

/// <summary>Crea una línea en un capítulo de una revisión de una oferta de venta.</summary>
public interface IOfertasVentaCreaLinea
{
    public record Linea(int N_lin, string Gaart_cod, decimal C_uni1, decimal? Pr_precio, decimal? Pj_dtomed, decimal I_netoext);

    Linea Ejecuta(string p_empgrupo_cod, string p_emp_cod, string p_ggofetip_cod, int p_n_ofe, int p_n_revision, int p_capitulo, string p_sf_ggofelin, string p_gaart_cod, string p_descrip, string? p_gaalmnom_cod, decimal p_c_uni1, decimal? p_pr_precio, decimal? p_pj_dtomed, string? p_obser, DateTime? p_f_entrprev, IDictionary<string, string>? p_ggofelcla, IDictionary<string, string>? p_ggofelobs);
}
