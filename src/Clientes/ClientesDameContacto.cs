/*
 * Reads one contact of a customer, looked up by p_contactip_cod and name. Within
 * unidadDeTrabajo.Ejecuta, it verifies that the contact exists under that customer and, if so,
 * loads it. The loaded record is then copied into the response outside the unit of work.
 */
namespace Dalrazo.Salesforce.Api.CasosDeUso.Clientes
{
    using Microsoft.Extensions.DependencyInjection;
    using Dalrazo.Bd.Servicios;
    using Dalrazo.CasosDeUso.Atributos;
    using Dalrazo.CasosDeUso.Excepciones;
    using Dalrazo.Salesforce.Api.CasosDeUso.Abstracciones.Clientes;
    using Dalrazo.Salesforce.Api.CasosDeUso.Recursos.Clientes;
    using Dalrazo.Salesforce.Api.Repositorios.Abstracciones;

    [CasoDeUso(typeof(IClientesDameContacto), ServiceLifetime.Scoped)]
    public class ClientesDameContacto
        : IClientesDameContacto
    {
        private readonly IUnidadDeTrabajo unidadDeTrabajo;
        private readonly IRepositorioDeClientes repositorio;

        public ClientesDameContacto(IUnidadDeTrabajo p_unidadDeTrabajo, IRepositorioDeClientes p_repositorio)
        {
            this.unidadDeTrabajo = p_unidadDeTrabajo;
            this.repositorio = p_repositorio;
        }

        ///<inheritdoc/>
        public IClientesDameContacto.ClientesDameContactoRespuestaOkContacto Ejecuta(string p_empgrupo_cod, int p_ggclipr_cod, string p_contactip_cod, string p_nombre)
        {
            var contacto = this.unidadDeTrabajo.Ejecuta(() =>
            {
                // Only the combined contact check runs here. There is no separate VerificaCliente
                // call like the one in ClientesActualizaContacto.
                IRepositorioDeClientes.VerificacionDatos verificacion = this.repositorio.VerificaContactoCliente(p_empgrupo_cod, p_ggclipr_cod, p_contactip_cod, p_nombre);

                switch (verificacion)
                {
                    case IRepositorioDeClientes.VerificacionDatos.Correcto:
                        break;

                    case IRepositorioDeClientes.VerificacionDatos.EmpresaIncorrecta:
                        // A not-found result carries the Contacto message from this use case's own
                        // resources.
                        throw new NoExisteException(Recursos.Clientes.ClientesDameContacto.Contacto);

                    default:
                        throw new NotSupportedException();
                }

                // The read uses the same four keys as the check, so the record loaded is the one
                // just verified.
                return this.repositorio.DameContacto(p_empgrupo_cod, p_ggclipr_cod, p_contactip_cod, p_nombre);
            });

            // Fields are mapped by position. The last constructor argument is always null here,
            // whatever the repository returned.
            return new IClientesDameContacto.ClientesDameContactoRespuestaOkContacto
            (
                contacto.Sf_ggclicontdef,
                contacto.Contactip_cod,
                contacto.Nombre,
                contacto.Telefonos,
                contacto.Telefax,
                contacto.Email,
                contacto.Comentario,
                contacto.Telefmovil,
                contacto.Rsocdir_cod,
                null
            );
        }
    };
};
