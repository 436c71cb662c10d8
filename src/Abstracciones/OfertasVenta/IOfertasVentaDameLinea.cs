namespace Dalrazo.Salesforce.Api.CasosDeUso.Abstracciones.OfertasVenta;

/// <summary>Devuelve una línea de un capítulo de una revisión de una oferta de venta.</summary>
public interface IOfertasVentaDameLinea
{
    public record OfertasVentaDameLineaRespuestaOkLinea(int N_lin, string? Descrip, decimal? Pj_dtomed, decimal C_uni1, decimal Pr_precio, decimal I_netoext, decimal I_brutoemp, string Gaart_cod, string? Sf_ggofelin, IDictionary<string, string>? Ggofelcla, IDictionary<string, string>? Ggofelobs);

    OfertasVentaDameLineaRespuestaOkLinea Ejecuta(string p_empgrupo_cod, string p_emp_cod, string p_ggofetip_cod, int p_n_ofe, int p_n_revision, int p_capitulo, int p_n_lin);
}
