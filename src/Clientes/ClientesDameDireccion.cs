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
using AbstraccionesClientesDameDireccion = Dalrazo.Salesforce.Api.CasosDeUso.Abstracciones.Clientes.IClientesDameDireccion;
using AbstraccionesRepositorioClientes = Dalrazo.Salesforce.Api.Repositorios.Abstracciones.IRepositorioDeClientes;

namespace Dalrazo.Salesforce.Api.CasosDeUso.Clientes
{
    /// <summary>
    /// The attribute ties this class to the interface it implements and gives it a scoped service
    /// lifetime.
    /// </summary>
    [CasoDeUso(typeof(AbstraccionesClientesDameDireccion), ServiceLifetime.Scoped)]
    public class ClientesDameDireccion : AbstraccionesClientesDameDireccion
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

        public AbstraccionesClientesDameDireccion.ClientesDameDireccionRespuestaOkDireccion
            Ejecuta(
            string p_empgrupo_cod,
            int p_ggclipr_cod,
            AbstraccionesClientesDameDireccion.Tipo p_tipo
        )
        {
            // The kind switch is inside the lambda, so an unsupported requested kind throws
            // NotSupportedException only when the unit of work invokes the lambda, before the
            // repository call is made; for example Tipo.Envio becomes DireccionDeEnvio.
            var direccion = unidadDeTrabajo.Ejecuta(() => repositorio.DameDireccion
            (
                p_empgrupo_cod,
                p_ggclipr_cod,
                p_tipo switch
                {
                    AbstraccionesClientesDameDireccion.Tipo.Principal => AbstraccionesRepositorioClientes
                        .Direccion.TipoDireccion.PrincipalClienteSumi,
                    AbstraccionesClientesDameDireccion.Tipo.Suministro => AbstraccionesRepositorioClientes
                        .Direccion.TipoDireccion.SuministroCliente,
                    AbstraccionesClientesDameDireccion.Tipo.Envio => AbstraccionesRepositorioClientes
                        .Direccion.TipoDireccion.DireccionDeEnvio,
                    _ => throw new System.NotSupportedException()
                }
            ));

            // A null read means no address of that kind exists for that group code and customer
            // code, and it surfaces as NoExisteException rather than an empty reply.
            if (direccion == null)
                throw new NoExisteException();

            // The reply type comes from the stored record, not from the request, and covers five
            // stored kinds, including the two receipt kinds that this method never requests; any
            // other stored value throws NotImplementedException.
            AbstraccionesClientesDameDireccion.ClientesDameDireccionRespuestaOkDireccion.TipoDireccion tipoDeDireccionDevuelta =
                direccion.Tipo switch
            {
                AbstraccionesRepositorioClientes.Direccion.TipoDireccion.PrincipalClienteSumi =>
                    AbstraccionesClientesDameDireccion.ClientesDameDireccionRespuestaOkDireccion.TipoDireccion.Principal,
                AbstraccionesRepositorioClientes.Direccion.TipoDireccion.SuministroCliente =>
                    AbstraccionesClientesDameDireccion.ClientesDameDireccionRespuestaOkDireccion.TipoDireccion.Suministro,
                AbstraccionesRepositorioClientes.Direccion.TipoDireccion.DireccionDeEnvio =>
                    AbstraccionesClientesDameDireccion.ClientesDameDireccionRespuestaOkDireccion.TipoDireccion.Envio,
                AbstraccionesRepositorioClientes.Direccion.TipoDireccion.CobroRecibosCliente =>
                    AbstraccionesClientesDameDireccion.ClientesDameDireccionRespuestaOkDireccion.TipoDireccion.CobroRecibosCliente,
                AbstraccionesRepositorioClientes.Direccion.TipoDireccion.PagoRecibosCliente =>
                    AbstraccionesClientesDameDireccion.ClientesDameDireccionRespuestaOkDireccion.TipoDireccion.PagoRecibosCliente,

                _ => throw new System.NotImplementedException()
            };

            // The arguments are positional, so their order must match the reply record's parameter
            // list; Sf_rsocdir goes first as the reply's identifier, and the remaining stored
            // fields pass through unchanged.
            return new AbstraccionesClientesDameDireccion.ClientesDameDireccionRespuestaOkDireccion
            (
                direccion.Sf_rsocdir,
                tipoDeDireccionDevuelta,
                direccion.Rsocdir_cod,
                direccion.Rscodir_nom,
                direccion.Dir,
                direccion.Cod_postal,
                direccion.Iso_cod,
                direccion.Provi_cod,
                direccion.Poblac_cod,
                direccion.Poblac_nom,
                direccion.Telefonos,
                direccion.Telefax,
                direccion.E_mail,
                direccion.Ggmenvio_cod
            );
        }
    }
}
