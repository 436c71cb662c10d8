/*
 * Returns a supplier's addresses as an array, with p_filtros and p_orden required.
 */
using Dalrazo.Filtros;

namespace Dalrazo.Salesforce.Api.CasosDeUso.Abstracciones.Proveedores;

public interface IProveedoresDameDirecciones
{
    ProveedoresDameDireccionesRespuestaOkDireccion[] Ejecuta(string p_empgrupo_cod, int p_ggclipr_cod, Condicion p_filtros, Ordenacion p_orden, int? p_pagina, int? p_elementos);

    /// <summary>
    /// Unlike the single-address reply, it has no Sf_rsocdir field.
    /// </summary>
    public record ProveedoresDameDireccionesRespuestaOkDireccion(ProveedoresDameDireccionesRespuestaOkDireccion.TipoDireccion Tipo, string Rsocdir_cod, string Rscodir_nom, string Dir, string Cod_postal, string Iso_cod, string Provi_cod, string Poblac_cod, string Poblac_nom, string Telefonos, string Telefax, string E_mail, string Ggmenvio_cod)
    {
        /// <summary>
        /// Same names and numbers as the single-address TipoDireccion, from Envio at 0 to Fiscal at
        /// 4.
        /// </summary>
        public enum TipoDireccion { Envio, Habitual, EnvioHabitual, EnvioFiscal, Fiscal }
    }
}
