/*
 * Deletes a customer's address of a given type. Within one unit of work it checks that the
 * customer exists and then asks the repository to delete, passing the type as the ValorEnum of the
 * parameter enum. Only the customer is checked; no check for an address of that type is made
 * before the delete.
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
using Dalrazo.Utilidades;

namespace Dalrazo.Salesforce.Api.CasosDeUso.Clientes
{
    /// <summary>
    /// Caso de uso que elimina una dirección de un cliente.
    /// </summary>
    [CasoDeUso(typeof(IClientesEliminaDireccion), ServiceLifetime.Scoped)]
    public class ClientesEliminaDireccion : IClientesEliminaDireccion
    {
        // Variables locales.
        private readonly IUnidadDeTrabajo unidadDeTrabajo;
        /// <summary>
        /// Used for the check and the deletion, both inside the same delegate.
        /// </summary>
        private readonly IRepositorioDeClientes repositorio;

        /// <summary>
        /// Constructor de la clase "ClientesEliminaDireccion".
        /// </summary>
        /// <param name="p_unidadDeTrabajo">Unidad de trabajo.</param>
        /// <param name="p_repositorio">Servicio del repositorio de "Clientes".</param>
        public ClientesEliminaDireccion(IUnidadDeTrabajo p_unidadDeTrabajo, IRepositorioDeClientes p_repositorio)
        {
            unidadDeTrabajo = p_unidadDeTrabajo;
            repositorio = p_repositorio;
        }

        /// <summary>
        /// Elimina la dirección del tipo dado del cliente proporcionado.
        /// </summary>
        /// <param name="p_empgrupo_cod">Empresa grupo código.</param>
        /// <param name="p_ggclipr_cod">Ggclipr código.</param>
        /// <param name="p_emp_cod">Empresa código.</param>
		/// <param name="p_tipo">Tipo.</param>
        public void Ejecuta(string p_empgrupo_cod, string p_emp_cod, int p_ggclipr_cod, IClientesEliminaDireccion.ClientesEliminaDirecciontipoParametro p_tipo)
        {
            // Ejecuta la operación en la unidad de trabajo.
            unidadDeTrabajo.Ejecuta(() =>
            {
                // Verifica si el cliente existe.
                IRepositorioDeClientes.VerificacionDatos datos = repositorio.VerificaCliente(p_empgrupo_cod, p_ggclipr_cod);
                // Checked by group and customer code only. Inexistente becomes NoExisteException
                // without a resource message, unlike the other use cases here. Any other status
                // that is not Ok throws NotSupportedException.
                if (datos != IRepositorioDeClientes.VerificacionDatos.Ok)
                    throw datos switch
                    {
                        IRepositorioDeClientes.VerificacionDatos.Inexistente
                            => new NoExisteException(),
                        _ => throw new NotSupportedException(),
                    };
                // Reached only after the check returns Ok. The company code is used here for the
                // first time and comes second in the argument list, before the customer code.
                repositorio.EliminaDireccion(p_empgrupo_cod, p_emp_cod, p_ggclipr_cod, p_tipo.ValorEnum());
            });
        }
    }
}
