/*
 * Creates an address for a provider and returns the string produced by the repository, wrapped in
 * the response type. The provider's existence is checked inside `unidadDeTrabajo.Ejecuta` before
 * `CreaDireccion` runs. NoExiste throws a NoExisteException with no message, and other values
 * throw NotSupportedException.
 */
using Microsoft.Extensions.DependencyInjection;
using Dalrazo.Bd.Servicios;
using Dalrazo.CasosDeUso.Atributos;
using Dalrazo.CasosDeUso.Excepciones;
using Dalrazo.Salesforce.Api.CasosDeUso.Abstracciones.Proveedores;
using Dalrazo.Salesforce.Api.Repositorios.Abstracciones;
using Dalrazo.Utilidades;

namespace Dalrazo.Salesforce.Api.CasosDeUso.Proveedores;

/// <summary>Implementación del caso de uso: Crea una dirección.</summary>
[CasoDeUso(typeof(IProveedoresCreaDireccion), ServiceLifetime.Scoped)]
public class ProveedoresCreaDireccion : IProveedoresCreaDireccion
{
    private readonly IUnidadDeTrabajo unidadDeTrabajo;
    private readonly IRepositorioDeProveedores repositorio;

    /// <summary>
    /// The repository parameter lacks the p_ prefix, so `this.` is what tells field and parameter
    /// apart in the assignment below.
    /// </summary>
    public ProveedoresCreaDireccion(IUnidadDeTrabajo p_unidadDeTrabajo, IRepositorioDeProveedores repositorio) {
        this.unidadDeTrabajo = p_unidadDeTrabajo;
        this.repositorio = repositorio;
    }

    /// <summary>
    /// The method is implemented explicitly, so it can be called only through an
    /// `IProveedoresCreaDireccion` reference, not on the class type.
    /// </summary>
    IProveedoresCreaDireccion.ProveedoresCreaDireccionRespuestaCreadoDireccion IProveedoresCreaDireccion.Ejecuta(string p_empgrupo_cod, string p_emp_cod, int p_ggclipr_cod, IProveedoresCreaDireccion.TipoDireccion p_tipo, string p_rscodir_nom, string p_dir, string p_cod_postal, string p_paises_cod, string p_provi_cod, string p_poblac_cod, string p_poblac_nom, string p_telefonos, string p_telefax, string p_e_mail, string p_ggmenvio_cod) {
        string respuesta = this.unidadDeTrabajo.Ejecuta(() => {
            IRepositorioDeProveedores.VerificacionDatos verificacionProveedor = this.repositorio.VerificaProveedor(p_empgrupo_cod, p_ggclipr_cod);
            switch (verificacionProveedor) {
                case IRepositorioDeProveedores.VerificacionDatos.Ok: break;
                case IRepositorioDeProveedores.VerificacionDatos.NoExiste: throw new NoExisteException();
                default: throw new NotSupportedException();
            }
            // `Enumeradores.ValorEnum` converts the address type before it reaches the repository.
            // The repository's string result becomes the lambda's return value.
            return this.repositorio.CreaDireccion(p_empgrupo_cod, p_emp_cod, p_ggclipr_cod, Enumeradores.ValorEnum(p_tipo), p_rscodir_nom, p_dir, p_cod_postal, p_paises_cod, p_provi_cod, p_poblac_cod, p_poblac_nom, p_telefonos, p_telefax, p_e_mail, p_ggmenvio_cod);
        });
        return new IProveedoresCreaDireccion.ProveedoresCreaDireccionRespuestaCreadoDireccion(respuesta);
    }
}
