/*
 * Lists the customers of a customer group for a company, handing the caller's filters, order, page
 * and page size unchanged to IRepositorioDeClientes.DameClientes. MapeaCliente turns each
 * repository record into the IClientesDameLista response record. Both the read and the mapping
 * happen inside one delegate run by the injected unit of work. No existence check is made, so the
 * result is whatever set the repository returns for those codes.
 */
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

namespace Dalrazo.Salesforce.Api.CasosDeUso.Clientes
{
    /// <summary>
    /// Caso de uso que recupera un listado de "ClientesDameLista".
    /// </summary>
    [CasoDeUso(typeof(IClientesDameLista), ServiceLifetime.Scoped)]
    public class ClientesDameLista : IClientesDameLista
    {
        // Variables locales.
        private readonly IUnidadDeTrabajo unidadDeTrabajo;
        /// <summary>
        /// Only called from inside the delegate given to unidadDeTrabajo, never directly.
        /// </summary>
        private readonly IRepositorioDeClientes repositorio;

        /// <summary>
        /// Constructor de la clase "ClientesDameLista".
        /// </summary>
        /// <param name="p_unidadDeTrabajo">Unidad de trabajo.</param>
        /// <param name="p_repositorio">Servicio del repositorio de "Clientes".</param>
        public ClientesDameLista(IUnidadDeTrabajo p_unidadDeTrabajo, IRepositorioDeClientes p_repositorio)
        {
            // The dependencies are stored without null checks, so a missing one shows up only as a
            // failure inside Ejecuta.
            unidadDeTrabajo = p_unidadDeTrabajo;
            repositorio = p_repositorio;
        }

        /// <summary>
        /// Retorna una la lista de los "ClientesDameLista" filtrados por el filtro proporcionado, en el orden establecido de los elementos para la página dada y se limite por el número de elementos dado.
        /// </summary>
        /// <param name="p_empgrupo_cod">Empresa grupo codigo.</param>
        /// <param name="p_emp_cod">Empresa código.</param>
        /// <param name="p_filtros">Filtros.</param>
        /// <param name="p_orden">Orden.</param>
        /// <param name="p_pagina">Página.</param>
        /// <param name="p_elementos">Elementos.</param>
        public IClientesDameLista.ClientesDameListaRespuestaOkCliente[] Ejecuta(
            string p_empgrupo_cod, string p_emp_cod,
            Condicion p_filtros, Ordenacion p_orden, int? p_pagina, int? p_elementos)
        {
            // Recupera la lista.
            IClientesDameLista.ClientesDameListaRespuestaOkCliente[] lista = unidadDeTrabajo.Ejecuta(() =>
            {
                // Busca los datos.
                return repositorio.DameClientes(p_empgrupo_cod, p_emp_cod, p_filtros, p_orden, p_pagina, p_elementos)
                    .Select(MapeaCliente).ToArray();
            });

            // ToArray inside the delegate reads and maps every row before unidadDeTrabajo.Ejecuta
            // returns. A mapping exception is therefore raised while the unit of work is still
            // running, unlike in ClientesDameFicha, where the mapping comes after it. An empty
            // repository result yields an empty array.
            return lista;
        }

        /// <summary>
        /// Mapea un cliente del repositorio a la respuesta del caso de uso.
        /// </summary>
        /// <param name="p_cliente">Cliente de entrada</param>
        private static IClientesDameLista.ClientesDameListaRespuestaOkCliente MapeaCliente(
            IRepositorioDeClientes.Cliente p_cliente)
        {
            // A null Rsoccondi gives a null payment condition; otherwise its seven fields are
            // copied one to one into this contract's own CondicionCliente type.
            IClientesDameLista.ClientesDameListaRespuestaOkCliente.CondicionCliente condicion =
                p_cliente.Rsoccondi == null
                    ? null
                    : new IClientesDameLista.ClientesDameListaRespuestaOkCliente.CondicionCliente
                    (
                        Descrip: p_cliente.Rsoccondi.Descrip,
                        Fpago_cod: p_cliente.Rsoccondi.Fpago_cod,
                        Diapag1: p_cliente.Rsoccondi.Diapag1,
                        Diapag2: p_cliente.Rsoccondi.Diapag2,
                        Diapag3: p_cliente.Rsoccondi.Diapag3,
                        Fin_mes_sn: p_cliente.Rsoccondi.Fin_mes_sn,
                        Diapag4: p_cliente.Rsoccondi.Diapag4
                    );

            // The field list matches ClientesDameFicha.MapeaCliente but builds a different record
            // type, so the two mappings are edited separately. Tipfactalb, Gvfacnivel_cod and
            // Ggclipr_fac are read with .Value, so one customer with any of them null makes the
            // whole listing throw InvalidOperationException. F_alta and F_baja keep null as null.
            return new IClientesDameLista.ClientesDameListaRespuestaOkCliente
            (
                Sf_ggclipr: p_cliente.Sf_ggclipr,
                Ggclipr_cod: p_cliente.Ggclipr_cod,
                Ggclipr_nom: p_cliente.Ggclipr_nom,
                Rsocial_cod: p_cliente.Rsocial_cod,
                Web: p_cliente.Web,
                Riesgocon: p_cliente.Riesgocon,
                Portes_pd: p_cliente.Portes_pd,
                Albval_sn: p_cliente.Albval_sn,
                Detaliva_sn: p_cliente.Detaliva_sn,
                Tipfactalb: p_cliente.Tipfactalb.Value,
                Gvfacnivel_cod: p_cliente.Gvfacnivel_cod.Value,
                N_copfactu: p_cliente.N_copfactu,
                N_copfaccli: p_cliente.N_copfaccli,
                F_alta: p_cliente.F_alta,
                F_baja: p_cliente.F_baja,
                Ncodprove: p_cliente.Ncodprove,
                Ggmenvio_cod: p_cliente.Ggmenvio_cod,
                Ggvehiculo_cod: p_cliente.Ggvehiculo_cod,
                Monedas_cod: p_cliente.Monedas_cod,
                Ggestado_cod: p_cliente.Ggestado_cod,
                Central_cod: p_cliente.Central_cod,
                Gatariftip_def: p_cliente.Gatariftip_def,
                Idiomas_cod: p_cliente.Idiomas_cod,
                Gvagente_cod: p_cliente.Gvagente_cod,
                Ggclipr_fac: p_cliente.Ggclipr_fac.Value,
                Gaunitip_pr: p_cliente.Gaunitip_pr,
                Factutipo_cod: p_cliente.Factutipo_cod,
                Ggalbtip_cod: p_cliente.Ggalbtip_cod,
                Ggfacagrup_cod: p_cliente.Ggfacagrup_cod,
                Modo_firma_fact: p_cliente.Modo_firma_fact,
                Rsocial_nom: p_cliente.Rsocial_nom,
                RsoccondiRespuestaOkCliente: condicion,
                Ggcliclasi: p_cliente.Ggcliclasi,
                Ggcliprobs: p_cliente.Ggcliprobs
            );
        }
    }
}
