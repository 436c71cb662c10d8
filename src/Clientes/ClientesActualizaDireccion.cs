/*
 * Applies JSON Patch operations to one of a customer's addresses, chosen by an address type.
 * Within unidadDeTrabajo.Ejecuta, it checks that the customer exists in the company group, and
 * only when the result is Correcto does it pass the patch to the repository.
 */
namespace Dalrazo.Salesforce.Api.CasosDeUso.Clientes
{
    using Dalrazo.CasosDeUso.Atributos;
    using Dalrazo.CasosDeUso.Excepciones;
    using Dalrazo.Jsons.Modelos;
    using Dalrazo.Salesforce.Api.CasosDeUso.Abstracciones.Clientes;
    using Dalrazo.Salesforce.Api.Repositorios.Abstracciones;
    using Dalrazo.Utilidades;
    using Dalrazo.Bd.Servicios;
    using Microsoft.Extensions.DependencyInjection;
    [CasoDeUso(typeof(IClientesActualizaDireccion), ServiceLifetime.Scoped)]
    public class ClientesActualizaDireccion
        : IClientesActualizaDireccion
    {
        private readonly IUnidadDeTrabajo unidadDeTrabajo;
        private readonly IRepositorioDeClientes repositorio;

        public ClientesActualizaDireccion(IUnidadDeTrabajo p_unidadDeTrabajo, IRepositorioDeClientes repositorio)
        {
            this.unidadDeTrabajo = p_unidadDeTrabajo;
            this.repositorio = repositorio;
        }

        ///<inheritdoc/>
        public void Ejecuta(string p_empgrupo_cod, string p_emp_cod, int p_ggclipr_cod, IClientesActualizaDireccion.ClientesActualizaDirecciontipoParametro p_tipo, JsonPatchOperacion[] p_peticion)
        {
            this.unidadDeTrabajo.Ejecuta(() =>
            {
                IRepositorioDeClientes.VerificacionDatos verificacion = this.repositorio.VerificaCliente(p_empgrupo_cod, p_ggclipr_cod);

                // EmpresaIncorrecta throws NoExisteException with no message, and any other
                // non-Correcto value throws NotSupportedException. In both cases the update never
                // runs.
                switch (verificacion)
                {
                    case IRepositorioDeClientes.VerificacionDatos.Correcto:
                        break;

                    case IRepositorioDeClientes.VerificacionDatos.EmpresaIncorrecta:
                        throw new NoExisteException();

                    default:
                        throw new NotSupportedException();
                }

                // The address type is converted with ValorEnum before it reaches the repository,
                // rather than being passed as the interface enum. p_emp_cod is used only here and
                // not in the check.
                this.repositorio.ActualizaDireccion(p_empgrupo_cod, p_emp_cod, p_ggclipr_cod, p_tipo.ValorEnum(), p_peticion);
            });
        }
    };
};
