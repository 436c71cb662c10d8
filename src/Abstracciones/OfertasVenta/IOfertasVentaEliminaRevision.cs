namespace Dalrazo.Salesforce.Api.CasosDeUso.Abstracciones.OfertasVenta;

/// <summary>Elimina la última revisión de una oferta de venta.</summary>
public interface IOfertasVentaEliminaRevision
{
    void Ejecuta(string p_empgrupo_cod, string p_emp_cod, string p_ggofetip_cod, int p_n_ofe, int p_n_revision);
}
