/*
 * Adds a contact to an existing customer. Within one unidadDeTrabajo.Ejecuta call, it checks the
 * customer in the company group and then checks p_contactip_cod on its own. Only when both checks
 * return Correcto does it create the contact with the supplied details and the optional
 * p_rsoccontacla dictionary.
 */
namespace Dalrazo.Salesforce.Api.CasosDeUso.Clientes
{
    using Microsoft.Extensions.DependencyInjection;
    using Dalrazo.Bd.Servicios;
    using Dalrazo.CasosDeUso.Atributos;
    using Dalrazo.CasosDeUso.Excepciones;
    using Dalrazo.Salesforce.Api.CasosDeUso.Abstracciones.Clientes;
    using Dalrazo.Salesforce.Api.Repositorios.Abstracciones;
    [CasoDeUso(typeof(IClientesCreaContacto), ServiceLifetime.Scoped)]
    public class ClientesCreaContacto
        : IClientesCreaContacto
    {
        private readonly IUnidadDeTrabajo unidadDeTrabajo;
        private readonly IRepositorioDeClientes repositorio;

        public ClientesCreaContacto(IUnidadDeTrabajo p_unidadDeTrabajo, IRepositorioDeClientes p_repositorio)
        {
            this.unidadDeTrabajo = p_unidadDeTrabajo;
            this.repositorio = p_repositorio;
        }

        ///<inheritdoc/>
        public void Ejecuta(
            string p_empgrupo_cod,
            int p_ggclipr_cod,
            string p_emp_cod,
            string p_sf_cod,
            string p_contactip_cod,
            string p_nombre,
            string? p_telefonos,
            string? p_telefax,
            string? p_e_mail,
            string? p_comentario,
            string? p_telefmovil,
            string? p_rsocdir_cod,
            IDictionary<string, string?>? p_rsoccontacla
        )
        {
            this.unidadDeTrabajo.Ejecuta(() =>
            {
                IRepositorioDeClientes.VerificacionDatos verificacion = this.repositorio.VerificaCliente(p_empgrupo_cod, p_ggclipr_cod);

                // This is the customer check. EmpresaIncorrecta throws NoExisteException without a
                // message, and any value other than Correcto or EmpresaIncorrecta throws
                // NotSupportedException.
                switch (verificacion)
                {
                    case IRepositorioDeClientes.VerificacionDatos.Correcto:
                        break;

                    case IRepositorioDeClientes.VerificacionDatos.EmpresaIncorrecta:
                        throw new NoExisteException();

                    default:
                        throw new NotSupportedException();
                }

                // Unlike the contact check in ClientesActualizaContacto, this one receives only
                // p_contactip_cod. Because it gets no group, customer or name, its result cannot
                // depend on them.
                verificacion = this.repositorio.VerificaContacto(p_contactip_cod);

                // Both failures raise the same NoExisteException with no message. The caller
                // therefore cannot tell from the exception whether the customer or the contact
                // code was rejected.
                switch (verificacion)
                {
                    case IRepositorioDeClientes.VerificacionDatos.Correcto:
                        break;

                    case IRepositorioDeClientes.VerificacionDatos.EmpresaIncorrecta:
                        throw new NoExisteException();

                    default:
                        throw new NotSupportedException();
                }

                // p_emp_cod and p_sf_cod are used only here. Nullable fields reach the repository
                // exactly as received.
                this.repositorio.CreaContacto(p_empgrupo_cod, p_ggclipr_cod, p_emp_cod, p_sf_cod, p_contactip_cod, p_nombre, p_telefonos, p_telefax, p_e_mail, p_comentario, p_telefmovil, p_rsocdir_cod, p_rsoccontacla);
            });
        }
    };
};
