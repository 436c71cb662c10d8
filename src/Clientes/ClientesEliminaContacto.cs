/*
 * Deletes one contact of a customer, identified by group code, customer code, contact type code
 * and name. Within one unit of work it checks that the customer exists, then that the contact
 * exists. Only if both checks return Ok does it call the repository deletion, which also receives
 * the company code. Each failed check ends in NoExisteException with its own resource message, so
 * the caller can tell a missing customer from a missing contact.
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
    /// Caso de uso que elimina un contacto de un cliente.
    /// </summary>
    [CasoDeUso(typeof(IClientesEliminaContacto), ServiceLifetime.Scoped)]
    public class ClientesEliminaContacto : IClientesEliminaContacto
    {
        // Variables locales.
        private readonly IUnidadDeTrabajo unidadDeTrabajo;
        /// <summary>
        /// Serves both checks and the deletion, all inside the same delegate.
        /// </summary>
        private readonly IRepositorioDeClientes repositorio;

        /// <summary>
        /// Constructor de la clase "ClientesEliminaContacto".
        /// </summary>
        /// <param name="p_unidadDeTrabajo">Unidad de trabajo.</param>
        /// <param name="p_repositorio">Servicio del repositorio de "Clientes".</param>
        public ClientesEliminaContacto(IUnidadDeTrabajo p_unidadDeTrabajo, IRepositorioDeClientes p_repositorio)
        {
            unidadDeTrabajo = p_unidadDeTrabajo;
            repositorio = p_repositorio;
        }

        /// <summary>
        /// Elimina el contacto del cliente con los datos proporcionados.
        /// </summary>
        /// <param name="p_empgrupo_cod">Empresa grupo código.</param>
        /// <param name="p_ggclipr_cod">Ggclipr código.</param>
        /// <param name="p_emp_cod">Empresa código.</param>
		/// <param name="p_contactip_cod">Contactip código.</param>
        /// <param name="p_nombre">Nombre.</param>
        public void Ejecuta(string p_empgrupo_cod, int p_ggclipr_cod, string p_contactip_cod, string p_nombre, string p_emp_cod)
        {
            // Ejecuta la operación en la unidad de trabajo.
            unidadDeTrabajo.Ejecuta(() =>
            {
                // Verifica si el cliente existe.
                IRepositorioDeClientes.VerificacionDatos datos = repositorio.VerificaCliente(p_empgrupo_cod, p_ggclipr_cod);
                // The customer check must come first, so a missing customer is reported with the
                // customer message even when the contact is missing too. Any status other than Ok
                // or Inexistente throws NotSupportedException from within the switch arm.
                if (datos != IRepositorioDeClientes.VerificacionDatos.Ok)
                    throw datos switch
                    {
                        IRepositorioDeClientes.VerificacionDatos.Inexistente
                            => new NoExisteException(Recursos.Clientes.ClientesEliminaContacto.Cliente),
                        _ => throw new NotSupportedException(),
                    };

				// Verifica si el contacto existe.
                datos = repositorio.VerificaContactoCliente(p_empgrupo_cod, p_ggclipr_cod, p_contactip_cod, p_nombre);
                // The contact is checked by group, customer, type code and name, without the
                // company code; the same four values are passed again to the deletion.
                if (datos != IRepositorioDeClientes.VerificacionDatos.Ok)
                    throw datos switch
                    {
                        IRepositorioDeClientes.VerificacionDatos.Inexistente
                            => new NoExisteException(Recursos.Clientes.ClientesEliminaContacto.Contacto),
                        _ => throw new NotSupportedException(),
                    };

                // Reached only when both checks return Ok; the company code is used here for the
                // first time.
                repositorio.EliminaContacto(p_empgrupo_cod, p_ggclipr_cod, p_contactip_cod, p_nombre, p_emp_cod);
			});
        }
    }
}
