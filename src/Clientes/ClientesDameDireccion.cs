/*
 * Looks up one customer's address of a requested kind and turns it into a reply record. Ejecuta
 * translates the requested kind into the storage address type and runs the repository read through
 * the unit of work. It throws NoExisteException when nothing comes back, and otherwise maps the
 * stored type and fields into the reply. The two injected collaborators are the only state, set
 * once in the constructor.
 */
using Microsoft.Extensions.DependencyInjection;
using Dalrazo.Bd.Servicios;
using Dalrazo.CasosDeUso.Atributos;
using Dalrazo.CasosDeUso.Excepciones;
using Dalrazo.Salesforce.Api.CasosDeUso.Abstracciones.Clientes;
using Dalrazo.Salesforce.Api.Repositorios.Abstracciones;
using AbstraccionesClientesObtiene = Dalrazo.Salesforce.Api.CasosDeUso.Abstracciones.Clientes.IClientesDameDireccion;
using AbstraccionesRepositorioClientes = Dalrazo.Salesforce.Api.Repositorios.Abstracciones.IRepositorioDeClientes;

namespace Dalrazo.Salesforce.Api.CasosDeUso.Clientes
{
    /// <summary>
    /// The attribute ties this class to the interface it implements and gives it a scoped service
    /// lifetime.
    /// </summary>
    [CasoDeUso(typeof(AbstraccionesClientesObtiene), ServiceLifetime.Scoped)]
    public class ClientesDameDireccion : AbstraccionesClientesObtiene
    {
        private readonly IUnidadDeTrabajo unidadDeTrabajo;
        private readonly AbstraccionesRepositorioClientes repositorio;

        public ClientesDameDireccion
        (
            IUnidadDeTrabajo p_unidadDeTrabajo,
            AbstraccionesRepositorioClientes p_repositorio
        )
        {
            unidadDeTrabajo = p_unidadDeTrabajo;
            repositorio = p_repositorio;
        }

        public AbstraccionesClientesObtiene.ClientesDameDireccionRespuestaOkDireccion
            Ejecuta(
            string p_empgrupo_cod,
            int p_ggclipr_cod,
            AbstraccionesClientesObtiene.Tipo p_tipo
        )
        {
            // The kind switch is inside the lambda, so an unsupported requested kind throws
            // NotSupportedException only when the unit of work invokes the lambda, before the
            // repository call is made; for example Tipo.Envio becomes DireccionDeEnvio.
            var clientesObtienesDireccion = unidadDeTrabajo.Ejecuta(() => repositorio.DameDireccion
            (
                p_empgrupo_cod,
                p_ggclipr_cod,
                p_tipo switch
                {
                    AbstraccionesClientesObtiene.Tipo.Principal => AbstraccionesRepositorioClientes
                        .Direccion.TipoDireccion.PrincipalClienteSumi,
                    AbstraccionesClientesObtiene.Tipo.Suministro => AbstraccionesRepositorioClientes
                        .Direccion.TipoDireccion.SuministroCliente,
                    AbstraccionesClientesObtiene.Tipo.Envio => AbstraccionesRepositorioClientes
                        .Direccion.TipoDireccion.DireccionDeEnvio,
                    _ => throw new System.NotSupportedException()
                }
            ));

            // A null read means no address of that kind exists for that group code and customer
            // code, and it surfaces as NoExisteException rather than an empty reply.
            if (clientesObtienesDireccion == null)
                throw new NoExisteException();

            string direccionSF_id = clientesObtienesDireccion.Sf_rsocdir;

            // The reply type comes from the stored record, not from the request, and covers five
            // stored kinds, including the two receipt kinds that this method never requests; any
            // other stored value throws NotImplementedException.
            AbstraccionesClientesObtiene.ClientesDameDireccionRespuestaOkDireccion.TipoDireccion tipoDeDireccionRevuelta =
                clientesObtienesDireccion.Tipo switch
            {
                AbstraccionesRepositorioClientes.Direccion.TipoDireccion.PrincipalClienteSumi =>
                    AbstraccionesClientesObtiene.ClientesDameDireccionRespuestaOkDireccion.TipoDireccion.Principal,
                AbstraccionesRepositorioClientes.Direccion.TipoDireccion.SuministroCliente =>
                    AbstraccionesClientesObtiene.ClientesDameDireccionRespuestaOkDireccion.TipoDireccion.Suministro,
                AbstraccionesRepositorioClientes.Direccion.TipoDireccion.DireccionDeEnvio =>
                    AbstraccionesClientesObtiene.ClientesDameDireccionRespuestaOkDireccion.TipoDireccion.Envio,
                AbstraccionesRepositorioClientes.Direccion.TipoDireccion.CobroRecibosCliente =>
                    AbstraccionesClientesObtiene.ClientesDameDireccionRespuestaOkDireccion.TipoDireccion.CobroRecibosCliente,
                AbstraccionesRepositorioClientes.Direccion.TipoDireccion.PagoRecibosCliente =>
                    AbstraccionesClientesObtiene.ClientesDameDireccionRespuestaOkDireccion.TipoDireccion.PagoRecibosCliente,

                _ => throw new System.NotImplementedException()
            };

            // The arguments are positional, so their order must match the reply record's parameter
            // list; Sf_rsocdir goes first as the reply's identifier, and the remaining stored
            // fields pass through unchanged.
            return new AbstraccionesClientesObtiene.ClientesDameDireccionRespuestaOkDireccion
            (
                direccionSF_id,
                tipoDeDireccionRevuelta,
                clientesObtienesDireccion.Rsocdir_cod,
                clientesObtienesDireccion.Rscodir_nom,
                clientesObtienesDireccion.Dir,
                clientesObtienesDireccion.Cod_postal,
                clientesObtienesDireccion.Iso_cod,
                clientesObtienesDireccion.Provi_cod,
                clientesObtienesDireccion.Poblac_cod,
                clientesObtienesDireccion.Poblac_nom,
                clientesObtienesDireccion.Telefonos,
                clientesObtienesDireccion.Telefax,
                clientesObtienesDireccion.E_mail,
                clientesObtienesDireccion.Ggmenvio_cod
            );
        }
    }
}
