/*
 * Returns one client contact chosen by p_contactip_cod and p_nombre; in the reply only
 * Contactip_cod and Nombre are non-nullable, and the Rsoccontacla map may be null.
 */
namespace Dalrazo.Salesforce.Api.CasosDeUso.Abstracciones.Clientes;

public interface IClientesDameContacto
{
    ClientesDameContactoRespuestaOkContacto Ejecuta(string p_empgrupo_cod, int p_ggclipr_cod, string p_contactip_cod, string p_nombre);

    public record ClientesDameContactoRespuestaOkContacto(string? Sf_ggclicontdef, string Contactip_cod, string Nombre, string? Telefonos, string? Telefax, string? Email, string? Comentario, string? Telefmovil, string? Rsocdir_cod, IDictionary<string, string?>? Rsoccontacla);
}
