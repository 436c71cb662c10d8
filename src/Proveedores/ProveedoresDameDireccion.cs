/*
 * Reads one supplier address by group, supplier code and address type, and converts it into the
 * response record. The requested type is translated to the repository enum inside the unit-of-work
 * call, and the repository result is returned out of it. The null check and the mapping to the
 * response happen after that call has finished. A missing address surfaces as NoExisteException.
 */
using Microsoft.Extensions.DependencyInjection;
using Dalrazo.Bd.Servicios;
using Dalrazo.CasosDeUso.Atributos;
using Dalrazo.CasosDeUso.Excepciones;
using Dalrazo.Salesforce.Api.CasosDeUso.Abstracciones.Proveedores;
using Dalrazo.Salesforce.Api.Repositorios.Abstracciones;
using static Dalrazo.Salesforce.Api.CasosDeUso.Abstracciones.Proveedores.IProveedoresDameDireccion;

namespace Dalrazo.Salesforce.Api.CasosDeUso.Proveedores;

/// <summary>
/// Caso de uso encargado de devolver una dirección.
/// </summary>
[CasoDeUso(typeof(IProveedoresDameDireccion), ServiceLifetime.Scoped)]
public class ProveedoresDameDireccion : IProveedoresDameDireccion
{
    private readonly IUnidadDeTrabajo unidadDeTrabajo;
    private readonly IRepositorioDeProveedores repositorio;

    /// <inheritdoc cref="IProveedoresDameDireccion" />
    public ProveedoresDameDireccion(IUnidadDeTrabajo p_unidadDeTrabajo, IRepositorioDeProveedores p_repositorio)
    {
        unidadDeTrabajo = p_unidadDeTrabajo;
        repositorio = p_repositorio;
    }

    public ProveedoresDameDireccionRespuestaOkDireccion Ejecuta(string p_empgrupo_cod, int p_ggclipr_cod, Tipo p_tipo)
    {
        // Only Envio, Habitual and EnvioHabitual can be requested; for example Tipo.Habitual is
        // sent as TipoDireccion.Habitual. Any other Tipo throws NotSupportedException inside the
        // lambda, before the repository is queried.
        var resultado = unidadDeTrabajo.Ejecuta(() =>
            repositorio.DameDireccion(p_empgrupo_cod, p_ggclipr_cod, p_tipo switch
            {
                Tipo.Envio => IRepositorioDeProveedores.Direccion.TipoDireccion.Envio,
                Tipo.Habitual => IRepositorioDeProveedores.Direccion.TipoDireccion.Habitual,
                Tipo.EnvioHabitual => IRepositorioDeProveedores.Direccion.TipoDireccion.EnvioHabitual,
                _ => throw new NotSupportedException()
            }));

        // A null result means no address matched the three keys, and it is reported as
        // NoExisteException rather than returned.
        if (resultado == null) throw new NoExisteException();

        // The returned type is mapped over five values, including EnvioFiscal and Fiscal, which
        // cannot be requested here but can come back from the repository; any other value throws
        // NotImplementedException. The remaining fields are passed positionally, so their order
        // must match the response constructor.
        return new(resultado.Sf_rsocdir
            , resultado.Tipo switch
            {
                IRepositorioDeProveedores.Direccion.TipoDireccion.Envio => ProveedoresDameDireccionRespuestaOkDireccion.TipoDireccion.Envio,
                IRepositorioDeProveedores.Direccion.TipoDireccion.Habitual => ProveedoresDameDireccionRespuestaOkDireccion.TipoDireccion.Habitual,
                IRepositorioDeProveedores.Direccion.TipoDireccion.EnvioHabitual => ProveedoresDameDireccionRespuestaOkDireccion.TipoDireccion.EnvioHabitual,
                IRepositorioDeProveedores.Direccion.TipoDireccion.EnvioFiscal => ProveedoresDameDireccionRespuestaOkDireccion.TipoDireccion.EnvioFiscal,
                IRepositorioDeProveedores.Direccion.TipoDireccion.Fiscal => ProveedoresDameDireccionRespuestaOkDireccion.TipoDireccion.Fiscal,
                _ => throw new NotImplementedException(),
            }, resultado.Rsocdir_cod, resultado.Rscodir_nom, resultado.Dir, resultado.Cod_postal, resultado.Iso_cod, resultado.Provi_cod, resultado.Poblac_cod, resultado.Poblac_nom
            , resultado.Telefonos, resultado.Telefax, resultado.E_mail, resultado.Ggmenvio_cod);
    }
}
