/*
 * Lists the suppliers of a group and company. The filter, the sort order and the optional page
 * number and page size are handed straight to the repository. Each returned Proveedor is converted
 * by MapeaProveedor, and the array is built inside the unit-of-work call. An empty repository
 * result yields an empty array.
 */
using Microsoft.Extensions.DependencyInjection;
using Dalrazo.Bd.Servicios;
using Dalrazo.CasosDeUso.Atributos;
using Dalrazo.Filtros;
using Dalrazo.Salesforce.Api.CasosDeUso.Abstracciones.Proveedores;
using Dalrazo.Salesforce.Api.Repositorios.Abstracciones;
using static Dalrazo.Salesforce.Api.CasosDeUso.Abstracciones.Proveedores.IProveedoresDameLista;
using Proveedor = Dalrazo.Salesforce.Api.Repositorios.Abstracciones.IRepositorioDeProveedores.Proveedor;

namespace Dalrazo.Salesforce.Api.CasosDeUso.Proveedores;

/// <summary>
/// Caso de uso encargado de devolver un listado de proveedores.
/// </summary>
[CasoDeUso(typeof(IProveedoresDameLista), ServiceLifetime.Scoped)]
public class ProveedoresDameLista : IProveedoresDameLista
{
    private readonly IUnidadDeTrabajo unidadDeTrabajo;
    private readonly IRepositorioDeProveedores repositorio;

    /// <inheritdoc cref="IProveedoresDameLista" />
    public ProveedoresDameLista(IUnidadDeTrabajo p_unidadDeTrabajo, IRepositorioDeProveedores p_repositorio)
    {
        unidadDeTrabajo = p_unidadDeTrabajo;
        repositorio = p_repositorio;
    }

    public ProveedoresDameListaRespuestaOkProveedor[] Ejecuta(string p_empgrupo_cod, string p_emp_cod, Condicion p_filtros, Ordenacion p_orden, int? p_pagina, int? p_elementos)
    {
        // ToArray inside the lambda forces the deferred Select to run within the unit of work;
        // moved outside, the mapping would run after the call has returned.
        return unidadDeTrabajo.Ejecuta(() => repositorio.DameProveedores(p_empgrupo_cod, p_emp_cod, p_filtros, p_orden, p_pagina, p_elementos).Select(MapeaProveedor).ToArray());
    }

    /// <summary>
    /// Same positional copy as the single-supplier case, but into the list response type.
    /// Tipfactalb, Gvfacnivel_cod and Ggclipr_fac are unwrapped with .Value here too, so both
    /// mappings must stay in step when fields change.
    /// </summary>
    private static ProveedoresDameListaRespuestaOkProveedor MapeaProveedor(Proveedor p_proveedor)
    {
        return new(p_proveedor.Sf_ggclipr, p_proveedor.Ggclipr_cod, p_proveedor.Ggclipr_nom, p_proveedor.Rsocial_cod, p_proveedor.Web, p_proveedor.Portes_pd
            , p_proveedor.Albval_sn, p_proveedor.Detaliva_sn, p_proveedor.Tipfactalb.Value, p_proveedor.Gvfacnivel_cod.Value, p_proveedor.N_copfactu, p_proveedor.N_copfaccli
            , p_proveedor.F_alta, p_proveedor.F_baja, p_proveedor.Ncodprove, p_proveedor.Ggmenvio_cod, p_proveedor.Ggvehiculo_cod, p_proveedor.Monedas_cod, p_proveedor.Ggestado_cod
            , p_proveedor.Central_cod, p_proveedor.Gatariftip_def, p_proveedor.Idiomas_cod, p_proveedor.Gvagente_cod, p_proveedor.Ggclipr_fac.Value, p_proveedor.Gaunitip_pr
            , p_proveedor.Factutipo_cod, p_proveedor.Ggalbtip_cod, p_proveedor.Ggfacagrup_cod, p_proveedor.Modo_firma_fact, p_proveedor.Rsocial_nom, p_proveedor.Ggcliclasi
            , p_proveedor.Ggcliprobs);
    }
}
