/*
 * Updates one of a customer's contacts by applying JSON Patch operations, but only after two
 * existence checks. Within a single unidadDeTrabajo.Ejecuta call, it first checks the customer in
 * the company group. It then checks the contact, identified by p_contactip_cod and name, under
 * that customer. Only when both checks report Correcto does it pass the patch to the repository. A
 * failed check throws before any update starts, and its resource message says which of the two was
 * not found.
 */
namespace Dalrazo.Salesforce.Api.CasosDeUso.Clientes
{
    using Dalrazo.CasosDeUso.Atributos;
    using Dalrazo.CasosDeUso.Excepciones;
    using Dalrazo.Jsons.Modelos;
    using Dalrazo.Salesforce.Api.CasosDeUso.Abstracciones.Clientes;
    using Dalrazo.Salesforce.Api.CasosDeUso.Recursos.Clientes;
    using Dalrazo.Salesforce.Api.Repositorios.Abstracciones;
    using Dalrazo.Utilidades;
    using Dalrazo.Bd.Servicios;
    using Microsoft.Extensions.DependencyInjection;
    /// <summary>
    /// Registered under IClientesActualizaContacto with a scoped lifetime through the CasoDeUso
    /// attribute.
    /// </summary>
    [CasoDeUso(typeof(IClientesActualizaContacto), ServiceLifetime.Scoped)]
    public class ClientesActualizaContacto
        : IClientesActualizaContacto
    {
        private readonly IUnidadDeTrabajo unidadDeTrabajo;
        private readonly IRepositorioDeClientes repositorio;

        public ClientesActualizaContacto(IUnidadDeTrabajo p_unidadDeTrabajo, IRepositorioDeClientes p_repositorio)
        {
            this.unidadDeTrabajo = p_unidadDeTrabajo;
            this.repositorio = p_repositorio;
        }

        ///<inheritdoc/>
        public void Ejecuta(string p_empgrupo_cod, int p_ggclipr_cod, string p_contactip_cod, string p_nombre, string p_emp_cod, JsonPatchOperacion[] p_peticion)
        {
            this.unidadDeTrabajo.Ejecuta(() =>
            {
                IRepositorioDeClientes.VerificacionDatos verificacion = this.repositorio.VerificaCliente(p_empgrupo_cod, p_ggclipr_cod);

                // Only Correcto lets the code continue. EmpresaIncorrecta becomes
                // NoExisteException with the Cliente message, and any other value becomes
                // NotSupportedException.
                switch (verificacion)
                {
                    case IRepositorioDeClientes.VerificacionDatos.Correcto:
                        break;

                    case IRepositorioDeClientes.VerificacionDatos.EmpresaIncorrecta:
                        throw new NoExisteException(Recursos.Clientes.ClientesActualizaContacto.Cliente);

                    default:
                        throw new NotSupportedException();
                }

                // The contact check needs the group, customer, p_contactip_cod and name. p_emp_cod
                // plays no part in either check.
                verificacion = this.repositorio.VerificaContactoCliente(p_empgrupo_cod, p_ggclipr_cod, p_contactip_cod, p_nombre);

                switch (verificacion)
                {
                    case IRepositorioDeClientes.VerificacionDatos.Correcto:
                        break;

                    case IRepositorioDeClientes.VerificacionDatos.EmpresaIncorrecta:
                        throw new NoExisteException(Recursos.Clientes.ClientesActualizaContacto.Contacto);

                    default:
                        throw new NotSupportedException();
                }

                // The argument order differs from Ejecuta's: here p_emp_cod comes second, right
                // after the group code.
                this.repositorio.ActualizaContacto(p_empgrupo_cod, p_emp_cod, p_ggclipr_cod, p_contactip_cod, p_nombre, p_peticion);
            });
        }
    };
};
