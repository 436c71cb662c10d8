/*
 * Lists one customer's addresses for a customer group and turns each repository address into the
 * response record of the IClientesDameDirecciones contract. The filters, order, page and page size
 * go unchanged to IRepositorioDeClientes.DameDirecciones. The whole read and mapping run as one
 * delegate handed to the injected unit of work. Unlike the record and deletion operations, it
 * makes no existence check on the customer first, so an unknown customer code reaches the
 * repository as is.
 */
using System;
using System.Linq;

using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;

using Dalrazo.Bd.Servicios;
using Dalrazo.CasosDeUso.Atributos;
using Dalrazo.Filtros;
using Dalrazo.Salesforce.Api.CasosDeUso.Abstracciones.Clientes;
using Dalrazo.Jsons;
using Dalrazo.Integraciones;

using Dalrazo.Salesforce.Api.Repositorios.Abstracciones;
using System.Runtime;

namespace Dalrazo.Salesforce.Api.CasosDeUso.Clientes
{
    /// <summary>
    /// Caso de uso que recupera un listado de "ClientesDameDirecciones".
    /// </summary>
    [CasoDeUso(typeof(IClientesDameDirecciones), ServiceLifetime.Scoped)]
    public class ClientesDameDirecciones : IClientesDameDirecciones
    {
        // Variables locales.
        private readonly IUnidadDeTrabajo unidadDeTrabajo;
        /// <summary>
        /// Only called from inside the delegate given to unidadDeTrabajo, never directly.
        /// </summary>
        private readonly IRepositorioDeClientes repositorio;

        /// <summary>
        /// Constructor de la clase "ClientesDameDirecciones".
        /// </summary>
        /// <param name="p_unidadDeTrabajo">Unidad de trabajo.</param>
        /// <param name="p_repositorio">Servicio del repositorio de "Clientes".</param>
        public ClientesDameDirecciones(IUnidadDeTrabajo p_unidadDeTrabajo, IRepositorioDeClientes p_repositorio)
        {
            // The dependencies are stored without null checks, so a missing one shows up only as a
            // failure when Ejecuta runs.
            unidadDeTrabajo = p_unidadDeTrabajo;
            repositorio = p_repositorio;
        }

        /// <summary>
        /// Retorna una la lista de los "ClientesDameDirecciones" filtrados por el filtro proporcionado, en el orden establecido de los elementos para la página dada y se limite por el número de elementos dado.
        /// </summary>
        /// <param name="p_empgrupo_cod">Empresa grupo codigo.</param>
        /// <param name="p_ggclipr_cod">Ggclipr código.</param>
        /// <param name="p_filtros">Filtros.</param>
        /// <param name="p_orden">Orden.</param>
        /// <param name="p_pagina">Página.</param>
        /// <param name="p_elementos">Elementos.</param>
        public IClientesDameDirecciones.ClientesDameDireccionesRespuestaOkDireccion[] Ejecuta(
            string p_empgrupo_cod, int p_ggclipr_cod,
            Condicion p_filtros, Ordenacion p_orden, int? p_pagina, int? p_elementos)
        {
            // Recupera las direcciones.
            IClientesDameDirecciones.ClientesDameDireccionesRespuestaOkDireccion[] direcciones = unidadDeTrabajo.Ejecuta(() =>
            {
                // Busca las direcciones del cliente.
                return repositorio.DameDirecciones(p_empgrupo_cod, p_ggclipr_cod, p_filtros, p_orden, p_pagina, p_elementos).Select(p => new IClientesDameDirecciones.ClientesDameDireccionesRespuestaOkDireccion
                (
                    Sf_rsocdir: p.Sf_rsocdir,
                    Tipo: p.Tipo switch
                    {
                        IRepositorioDeClientes.Direccion.TipoDireccion.Cliente
                            => IClientesDameDirecciones.ClientesDameDireccionesRespuestaOkDireccion.TipoDireccion.Cliente,
                        IRepositorioDeClientes.Direccion.TipoDireccion.CobrosFacturas
                            => IClientesDameDirecciones.ClientesDameDireccionesRespuestaOkDireccion.TipoDireccion.CobrosFacturas,
                        IRepositorioDeClientes.Direccion.TipoDireccion.AlbaranAsociado
                            => IClientesDameDirecciones.ClientesDameDireccionesRespuestaOkDireccion.TipoDireccion.AlbaranAsociado,
                        IRepositorioDeClientes.Direccion.TipoDireccion.Envio
                            => IClientesDameDirecciones.ClientesDameDireccionesRespuestaOkDireccion.TipoDireccion.Envio,
                        IRepositorioDeClientes.Direccion.TipoDireccion.EnvioNocturno
                            => IClientesDameDirecciones.ClientesDameDireccionesRespuestaOkDireccion.TipoDireccion.EnvioNocturno,
                        _ => throw new NotImplementedException(),
                    },
                    Rsocdir_cod: p.Rsocdir_cod,
                    Rscodir_nom: p.Rscodir_nom,
                    Dir: p.Dir,
                    Cod_postal: p.Cod_postal,
                    Iso_cod: p.Iso_cod,
                    Provi_cod: p.Provi_cod,
                    Poblac_cod: p.Poblac_cod,
                    Poblac_nom: p.Poblac_nom,
                    Telefonos: p.Telefonos,
                    Telefax: p.Telefax,
                    E_mail: p.E_mail,
                    Ggmenvio_cod: p.Ggmenvio_cod
                )).ToArray();
            });

            // ToArray inside the delegate reads and maps every repository row before
            // unidadDeTrabajo.Ejecuta returns, so the array returned here no longer needs the unit
            // of work. An empty repository result gives an empty array. The type switch maps the
            // five repository address kinds one to one onto the response kinds of the same name.
            // Any other value throws NotImplementedException inside the delegate, so a single
            // unknown row fails the whole call and no partial list is returned.
            return direcciones;
        }
    }
}
