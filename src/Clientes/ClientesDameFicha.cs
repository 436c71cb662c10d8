/*
 * Returns the full record of one customer in a customer group for a company. Inside a single unit
 * of work it first asks the repository whether the customer exists and only then loads it, so a
 * missing customer ends in NoExisteException and no load is made. MapeaCliente turns the loaded
 * repository record into the IClientesDameFicha response after the unit of work has returned. The
 * field mapping repeats the one in ClientesDameLista but targets this contract's own record types.
 */
using System;

using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;

using Dalrazo.Bd.Servicios;
using Dalrazo.CasosDeUso.Atributos;
using Dalrazo.CasosDeUso.Excepciones;

using Dalrazo.Salesforce.Api.CasosDeUso.Abstracciones.Clientes;
using Dalrazo.Jsons;
using Dalrazo.Integraciones;

using Dalrazo.Salesforce.Api.Repositorios.Abstracciones;

namespace Dalrazo.Salesforce.Api.CasosDeUso.Clientes
{
    /// <summary>
    /// Caso de uso que recupera la ficha de un cliente.
    /// </summary>
    [CasoDeUso(typeof(IClientesDameFicha), ServiceLifetime.Scoped)]
    public class ClientesDameFicha : IClientesDameFicha
    {
        // Variables locales.
        private readonly IUnidadDeTrabajo unidadDeTrabajo;
        /// <summary>
        /// Used twice per call, for the check and for the load, both inside the same delegate.
        /// </summary>
        private readonly IRepositorioDeClientes repositorio;

        /// <summary>
        /// Constructor de la clase "ClientesDameFicha".
        /// </summary>
        /// <param name="p_unidadDeTrabajo">Unidad de trabajo.</param>
        /// <param name="p_repositorio">Servicio del repositorio de "Clientes".</param>
        public ClientesDameFicha(IUnidadDeTrabajo p_unidadDeTrabajo, IRepositorioDeClientes p_repositorio)
        {
            unidadDeTrabajo = p_unidadDeTrabajo;
            repositorio = p_repositorio;
        }

        /// <summary>
        /// Devuelve un "ClientesDameFichaRespuestaOkCliente" con la ficha del cliente con el "p_ggclipr_cod" proporcionado.
        /// </summary>
        /// <param name="p_empgrupo_cod">Empresa grupo codigo.</param>
        /// <param name="p_ggclipr_cod">Ggclipr código.</param>
        /// <param name="p_emp_cod">Empresa código.</param>
        public IClientesDameFicha.ClientesDameFichaRespuestaOkCliente Ejecuta(string p_empgrupo_cod, int p_ggclipr_cod, string p_emp_cod)
        {
            // Recupera el cliente.
            IRepositorioDeClientes.Cliente cliente = unidadDeTrabajo.Ejecuta(() =>
            {
                // Existence is checked by group and customer code only; the company code takes no
                // part in the check and is used only in the load below. Ok lets the load run.
                // Inexistente becomes NoExisteException with this use case's customer message. Any
                // other status throws NotSupportedException from within the switch arm.
                IRepositorioDeClientes.VerificacionDatos datos = repositorio.VerificaCliente(p_empgrupo_cod, p_ggclipr_cod);

                // Si no existe.
                if (datos != IRepositorioDeClientes.VerificacionDatos.Ok)
                    throw datos switch
                    {
                        IRepositorioDeClientes.VerificacionDatos.Inexistente
                            => new NoExisteException(Recursos.Clientes.ClientesDameFicha.Cliente),
                        _ => throw new NotSupportedException(),
                    };

                // DameCliente takes its arguments in the order group, company, then customer code,
                // which differs from the order of Ejecuta's own parameters.
                return repositorio.DameCliente(p_empgrupo_cod, p_emp_cod, p_ggclipr_cod);
            });

            // Mapping runs outside the unit of work, so any exception it raises comes after the
            // repository work has finished.
            return MapeaCliente(cliente);
        }

        /// <summary>
        /// Mapea un cliente del repositorio a la respuesta del caso de uso.
        /// </summary>
        /// <param name="p_cliente">Cliente de entrada</param>
        private static IClientesDameFicha.ClientesDameFichaRespuestaOkCliente MapeaCliente(
            IRepositorioDeClientes.Cliente p_cliente)
        {
            // A customer without Rsoccondi gets a null payment condition in the response rather
            // than an empty one; otherwise its seven fields are copied one to one.
            IClientesDameFicha.ClientesDameFichaRespuestaOkCliente.CondicionCliente condicion =
                p_cliente.Rsoccondi == null
                    ? null
                    : new IClientesDameFicha.ClientesDameFichaRespuestaOkCliente.CondicionCliente
                    (
                        Descrip: p_cliente.Rsoccondi.Descrip,
                        Fpago_cod: p_cliente.Rsoccondi.Fpago_cod,
                        Diapag1: p_cliente.Rsoccondi.Diapag1,
                        Diapag2: p_cliente.Rsoccondi.Diapag2,
                        Diapag3: p_cliente.Rsoccondi.Diapag3,
                        Fin_mes_sn: p_cliente.Rsoccondi.Fin_mes_sn,
                        Diapag4: p_cliente.Rsoccondi.Diapag4
                    );

            // Tipfactalb, Gvfacnivel_cod and Ggclipr_fac are read with .Value, so a record where
            // any of them is null makes this throw InvalidOperationException. F_alta and F_baja
            // pass through with null kept as null, and every other field is copied unchanged.
            return new IClientesDameFicha.ClientesDameFichaRespuestaOkCliente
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
