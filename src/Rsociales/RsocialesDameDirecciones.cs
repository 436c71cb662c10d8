/*
 * Lists an rsocial's addresses with optional filtering, ordering and paging, after checking inside
 * one unit-of-work call that the rsocial exists and is permitted. The repository's result is
 * mapped with MapeaDireccion and turned into an array inside the lambda, so the whole response is
 * built before the unit-of-work call returns. Unlike the single-address read, no address check
 * runs.
 */
using Microsoft.Extensions.DependencyInjection;
using Dalrazo.Bd.Servicios;
using Dalrazo.CasosDeUso.Atributos;
using Dalrazo.CasosDeUso.Excepciones;
using Dalrazo.Filtros;
using Dalrazo.Salesforce.Api.CasosDeUso.Abstracciones.Rsociales;
using Dalrazo.Salesforce.Api.Repositorios.Abstracciones;

namespace Dalrazo.Salesforce.Api.CasosDeUso.Rsociales;

[CasoDeUso(typeof(IRsocialesDameDirecciones), ServiceLifetime.Scoped)]
public class RsocialesDameDirecciones : IRsocialesDameDirecciones
{
    readonly IUnidadDeTrabajo unidadDeTrabajo;
    public readonly IRepositorioDeRsocial repositorio;

    public RsocialesDameDirecciones(IUnidadDeTrabajo p_unidadDeTrabajo, IRepositorioDeRsocial p_repositorio)
    {
        this.unidadDeTrabajo = p_unidadDeTrabajo;
        this.repositorio = p_repositorio;
    }

    /// <summary>
    /// p_filtros, p_orden, p_pagina and p_elementos are nullable and passed straight to
    /// DameDirecciones; this method applies no defaults or range checks to them.
    /// </summary>
    public IRsocialesDameDirecciones.RsocialesDameDireccionesRespuestaOkDireccion[] Ejecuta(string p_rsocial_cod, Condicion? p_filtros, Ordenacion? p_orden, int? p_pagina, int? p_elementos)
    {
        return unidadDeTrabajo.Ejecuta(() =>
        {
            // Same rsocial check as the other address use cases. The case order differs, but each
            // value leads to the same outcome.
            switch (repositorio.VerificaRsocial(p_rsocial_cod))
            {
                case IRepositorioDeRsocial.VerificacionRsocial.Existe:
                    break;

                case IRepositorioDeRsocial.VerificacionRsocial.NoExiste:
                    throw new NoExisteException();

                case IRepositorioDeRsocial.VerificacionRsocial.NoPermitido:
                    throw new NoPermitidoException();
                
                default:
                    throw new NotSupportedException();
            }
            // If the repository returns a lazy sequence, ToArray makes it enumerate here, inside
            // the lambda, rather than after Ejecuta returns. An empty result gives an empty array,
            // not null.
            return repositorio.DameDirecciones(p_rsocial_cod, p_filtros, p_orden, p_pagina, p_elementos).Select(MapeaDireccion).ToArray();
        });
    }

    /// <summary>
    /// Performs the same field copy as the single-address mapping, but into the list response type.
    /// Named arguments make their order irrelevant.
    /// </summary>
    static IRsocialesDameDirecciones.RsocialesDameDireccionesRespuestaOkDireccion MapeaDireccion(IRepositorioDeRsocial.Direccion p_direccion)
    {
        return new IRsocialesDameDirecciones.RsocialesDameDireccionesRespuestaOkDireccion(
            sf_rsocdir: p_direccion.Sf_rsocdir,
            rsocdir_cod: p_direccion.Rsocdir_cod,
            rscodir_nom: p_direccion.Rscodir_nom,
            dir: p_direccion.Dir,
            cod_postal: p_direccion.Cod_postal,
            iso_cod: p_direccion.Iso_cod,
            provi_cod: p_direccion.Provi_cod,
            poblac_cod: p_direccion.Poblac_cod,
            poblac_nom: p_direccion.Poblac_nom,
            telefonos: p_direccion.Telefonos,
            telefax: p_direccion.Telefax,
            e_mail: p_direccion.E_mail,
            ggmenvio_cod: p_direccion.Ggmenvio_cod
        );
    }
}
