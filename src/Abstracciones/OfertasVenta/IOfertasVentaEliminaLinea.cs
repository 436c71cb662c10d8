namespace Dalrazo.Salesforce.Api.CasosDeUso.Abstracciones.OfertasVenta;

/// <summary>Elimina una línea de un capítulo de una revisión de una oferta de venta.</summary>
public interface IOfertasVentaEliminaLinea
{
    void Ejecuta(string p_empgrupo_cod, string p_emp_cod, string p_ggofetip_cod, int p_n_ofe, int p_n_revision, int p_capitulo, int p_n_lin);
}
