using System.Runtime.Serialization;
using Dalrazo.Jsons.Modelos;

namespace Dalrazo.Salesforce.Api.CasosDeUso.Abstracciones.OfertasVenta;

/// <summary>Actualiza una dirección (de envío o de facturación) de la última revisión de una oferta de venta.</summary>
public interface IOfertasVentaActualizaDireccion
{
    public enum OfertasVentaActualizaDirecciontipoParametro { [EnumMember(Value = "env")] Envio, [EnumMember(Value = "fac")] Facturacion }

    void Ejecuta(string p_empgrupo_cod, string p_emp_cod, string p_ggofetip_cod, int p_n_ofe, int p_n_revision, OfertasVentaActualizaDirecciontipoParametro p_tipo, JsonPatchOperacion[] p_peticion);
}
