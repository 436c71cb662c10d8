/*
 * Lists a supplier's addresses. The filter, the sort order and the optional page number and page
 * size go straight to the repository. Each returned row is mapped to the response record. The
 * query and the mapping both run inside one unit-of-work call, whose return value is the finished
 * array.
 */
using Microsoft.Extensions.DependencyInjection;
using Dalrazo.Bd.Servicios;
using Dalrazo.CasosDeUso.Atributos;
using Dalrazo.Filtros;
using Dalrazo.Salesforce.Api.CasosDeUso.Abstracciones.Proveedores;
using Dalrazo.Salesforce.Api.Repositorios.Abstracciones;
using static Dalrazo.Salesforce.Api.CasosDeUso.Abstracciones.Proveedores.IProveedoresDameDirecciones;

namespace Dalrazo.Salesforce.Api.CasosDeUso.Proveedores;

/// <summary>
/// Caso de uso encargado de devolver una lista de direcciones.
/// </summary>
[CasoDeUso(typeof(IProveedoresDameDirecciones), ServiceLifetime.Scoped)]
public class ProveedoresDameDirecciones : IProveedoresDameDirecciones
{
    private readonly IUnidadDeTrabajo unidadDeTrabajo;
    private readonly IRepositorioDeProveedores repositorio;

    /// <inheritdoc cref="IProveedoresDameDirecciones" />
    public ProveedoresDameDirecciones(IUnidadDeTrabajo p_unidadDeTrabajo, IRepositorioDeProveedores p_repositorio)
    {
        unidadDeTrabajo = p_unidadDeTrabajo;
        repositorio = p_repositorio;
    }

    public ProveedoresDameDireccionesRespuestaOkDireccion[] Ejecuta(string p_empgrupo_cod, int p_ggclipr_cod, Condicion p_filtros, Ordenacion p_orden, int? p_pagina, int? p_elementos)
    {
        // ToArray sits inside the lambda so that the deferred Select is enumerated, and every row
        // mapped, before the unit of work returns; moved outside, enumeration would happen after
        // the call. The type switch accepts the same five values as the single-address case and
        // throws NotImplementedException on any other, which aborts the whole list. An empty
        // repository result yields an empty array, not an exception.
        return unidadDeTrabajo.Ejecuta(() => repositorio.DameDirecciones(p_empgrupo_cod, p_ggclipr_cod, p_filtros, p_orden, p_pagina, p_elementos)
            .Select(p => new ProveedoresDameDireccionesRespuestaOkDireccion(p.Tipo switch
            {
                IRepositorioDeProveedores.Direccion.TipoDireccion.Envio => ProveedoresDameDireccionesRespuestaOkDireccion.TipoDireccion.Envio,
                IRepositorioDeProveedores.Direccion.TipoDireccion.Habitual => ProveedoresDameDireccionesRespuestaOkDireccion.TipoDireccion.Habitual,
                IRepositorioDeProveedores.Direccion.TipoDireccion.EnvioHabitual => ProveedoresDameDireccionesRespuestaOkDireccion.TipoDireccion.EnvioHabitual,
                IRepositorioDeProveedores.Direccion.TipoDireccion.EnvioFiscal => ProveedoresDameDireccionesRespuestaOkDireccion.TipoDireccion.EnvioFiscal,
                IRepositorioDeProveedores.Direccion.TipoDireccion.Fiscal => ProveedoresDameDireccionesRespuestaOkDireccion.TipoDireccion.Fiscal,
                _ => throw new NotImplementedException(),
            }, p.Rsocdir_cod, p.Rscodir_nom, p.Dir, p.Cod_postal, p.Iso_cod, p.Provi_cod, p.Poblac_cod, p.Poblac_nom, p.Telefonos, p.Telefax, p.E_mail, p.Ggmenvio_cod))
            .ToArray());
    }
}
