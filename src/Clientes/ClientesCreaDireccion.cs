/*
 * Creates a new address of a given type for a customer and returns the code the repository assigns
 * to it. Within unidadDeTrabajo.Ejecuta, it checks the customer in the company group and then
 * calls CreaDireccion. The string that CreaDireccion returns becomes the response.
 */
namespace Dalrazo.Salesforce.Api.CasosDeUso.Clientes
{
    using Microsoft.Extensions.DependencyInjection;
    using Dalrazo.Bd.Servicios;
    using Dalrazo.CasosDeUso.Atributos;
    using Dalrazo.CasosDeUso.Excepciones;
    using Dalrazo.Salesforce.Api.CasosDeUso.Abstracciones.Clientes;
    using Dalrazo.Salesforce.Api.Repositorios.Abstracciones;
    using Dalrazo.Utilidades;
    [CasoDeUso(typeof(IClientesCreaDireccion), ServiceLifetime.Scoped)]
    public class ClientesCreaDireccion
        : IClientesCreaDireccion
    {
        private readonly IUnidadDeTrabajo unidadDeTrabajo;
        private readonly IRepositorioDeClientes repositorio;

        public ClientesCreaDireccion(IUnidadDeTrabajo p_unidadDeTrabajo, IRepositorioDeClientes repositorio)
        {
            this.unidadDeTrabajo = p_unidadDeTrabajo;
            this.repositorio = repositorio;
        }

        ///<inheritdoc/>
        IClientesCreaDireccion.ClientesCreaDireccionRespuestaCreadoDireccion IClientesCreaDireccion.Ejecuta
        (
            string p_empgrupo_cod,
            string p_emp_cod,
            int p_ggclipr_cod,
            IClientesCreaDireccion.TipoDireccion p_tipo,
            string? p_rscodir_nom,
            string? p_dir,
            string? p_cod_postal,
            string? p_iso_cod,
            string? p_provi_cod,
            string? p_poblac_cod,
            string? p_poblac_nom,
            string? p_telefonos,
            string? p_telefax,
            string? p_e_mail,
            string? p_ggmenvio_cod
        )
        {
            // Ejecuta is an explicit interface implementation, so callers can reach it only
            // through an IClientesCreaDireccion reference. The code returned by the lambda becomes
            // the result of the unit of work.
            string codigo = this.unidadDeTrabajo.Ejecuta(() =>
            {
                IRepositorioDeClientes.VerificacionDatos verificacion = this.repositorio.VerificaCliente(p_empgrupo_cod, p_ggclipr_cod);

                // A customer that fails the check throws NoExisteException before anything is
                // created. Unexpected results throw NotSupportedException.
                switch (verificacion)
                {
                    case IRepositorioDeClientes.VerificacionDatos.Correcto:
                        break;

                    case IRepositorioDeClientes.VerificacionDatos.EmpresaIncorrecta:
                        throw new NoExisteException();

                    default:
                        throw new NotSupportedException();
                }

                // As in the address update, the type enum is converted with ValorEnum. Every
                // address field is optional and is passed on as given.
                return this.repositorio.CreaDireccion(p_empgrupo_cod, p_emp_cod, p_ggclipr_cod, p_tipo.ValorEnum(), p_rscodir_nom, p_dir, p_cod_postal, p_iso_cod, p_provi_cod, p_poblac_cod, p_poblac_nom, p_telefonos, p_telefax, p_e_mail, p_ggmenvio_cod);
            });
            // The response is built only after the unit of work returns, so none exists when a
            // check or the creation throws.
            return new IClientesCreaDireccion.ClientesCreaDireccionRespuestaCreadoDireccion(codigo);
        }
    };
};
