/*
 * Lists the contacts of one provider, applying a filter, an ordering and an optional page number
 * and page size. Each repository row is converted into a response item inside
 * `unidadDeTrabajo.Ejecuta`. No existence check on the provider is made first.
 */
using Microsoft.Extensions.DependencyInjection;
using Dalrazo.Bd.Servicios;
using Dalrazo.CasosDeUso.Atributos;
using Dalrazo.Filtros;
using Dalrazo.Salesforce.Api.CasosDeUso.Abstracciones.Proveedores;
using Dalrazo.Salesforce.Api.Repositorios.Abstracciones;

namespace Dalrazo.Salesforce.Api.CasosDeUso.Proveedores;

/// <summary>Implementación del caso de uso: Dame los contactos.</summary>
[CasoDeUso(typeof(IProveedoresDameContactos), ServiceLifetime.Scoped)]
public class ProveedoresDameContactos : IProveedoresDameContactos
{
    private readonly IUnidadDeTrabajo unidadDeTrabajo;
    private readonly IRepositorioDeProveedores repositorio;

    public ProveedoresDameContactos(IUnidadDeTrabajo p_unidadDeTrabajo, IRepositorioDeProveedores p_repositorio) {
        this.unidadDeTrabajo = p_unidadDeTrabajo;
        this.repositorio = p_repositorio;
    }

    public IProveedoresDameContactos.ProveedoresDameContactosRespuestaOkContacto[] Ejecuta(string p_empgrupo_cod, int p_ggclipr_cod, Condicion p_filtros, Ordenacion p_orden, int? p_pagina, int? p_elementos) {
        // `ToArray` runs inside the lambda, so the sequence from `DameContactos` is fully
        // enumerated before `Ejecuta` returns. A null `p_pagina` or `p_elementos` is passed to the
        // repository unchanged.
        return this.unidadDeTrabajo.Ejecuta(() => repositorio.DameContactos(p_empgrupo_cod, p_ggclipr_cod, p_filtros, p_orden, p_pagina, p_elementos).Select(p => new IProveedoresDameContactos.ProveedoresDameContactosRespuestaOkContacto(p.Sf_ggclicontdef, p.Contactip_cod, p.Nombre, p.Telefonos, p.Telefax, p.Email, p.Comentario, p.Telefmovil, p.Rsocdir_cod,null)).ToArray());
    }
}
