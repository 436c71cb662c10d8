/*
 * Lists a customer's contacts with optional filtering, ordering and paging, mapping each
 * repository record into a response record. No existence check runs before the query, unlike the
 * single-contact read in ClientesDameContacto.
 */
namespace Dalrazo.Salesforce.Api.CasosDeUso.Clientes
{
    using Microsoft.Extensions.DependencyInjection;
    using Dalrazo.Bd.Servicios;
    using Dalrazo.CasosDeUso.Atributos;
    using Dalrazo.Filtros;
    using Dalrazo.Salesforce.Api.CasosDeUso.Abstracciones.Clientes;
    using Dalrazo.Salesforce.Api.Repositorios.Abstracciones;
    using static Dalrazo.Salesforce.Api.CasosDeUso.Abstracciones.Clientes.IClientesDameContactos;

    [CasoDeUso(typeof(IClientesDameContactos), ServiceLifetime.Scoped)]
    public class ClientesDameContactos
        : IClientesDameContactos
    {
        private readonly IUnidadDeTrabajo unidadDeTrabajo;
        private readonly IRepositorioDeClientes repositorio;

        public ClientesDameContactos(IUnidadDeTrabajo p_unidadDeTrabajo, IRepositorioDeClientes p_repositorio)
        {
            this.unidadDeTrabajo = p_unidadDeTrabajo;
            this.repositorio = p_repositorio;
        }

        ///<inheritdoc/>
        public IClientesDameContactos.ClientesDameContactosRespuestaOkContacto[] Ejecuta(string p_empgrupo_cod, int p_ggclipr_cod, Condicion? p_filtros, Ordenacion? p_orden, int? p_pagina, int? p_elementos)
        {
            // Filters, order, page and page size are forwarded as given, including null. ToArray
            // runs inside the lambda, so the Select projection is fully enumerated before
            // unidadDeTrabajo.Ejecuta returns, not later by the caller. The last response field is
            // null for every contact.
            return this.unidadDeTrabajo.Ejecuta(() => this.repositorio.DameContactos(p_empgrupo_cod, p_ggclipr_cod, p_filtros, p_orden, p_pagina, p_elementos).Select(p => new IClientesDameContactos.ClientesDameContactosRespuestaOkContacto
            (
                p.Sf_ggclicontdef,
                p.Contactip_cod,
                p.Nombre,
                p.Telefonos,
                p.Telefax,
                p.Email,
                p.Comentario,
                p.Telefmovil,
                p.Rsocdir_cod,
                null
            )).ToArray());
        }
    };
};
