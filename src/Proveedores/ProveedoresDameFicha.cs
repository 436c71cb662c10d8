/*
 * Returns the full record of one supplier after checking that the supplier exists. The existence
 * check and the read share one unit-of-work call, so the read is reached only when the check
 * returns Correcto. The result is then converted by MapeaProveedor outside that call. p_emp_cod is
 * used only for the read and plays no part in the check.
 */
using Dalrazo.Bd.Servicios;
using Dalrazo.CasosDeUso.Atributos;
using Dalrazo.CasosDeUso.Excepciones;
using Dalrazo.Salesforce.Api.CasosDeUso.Abstracciones.Proveedores;
using Dalrazo.Salesforce.Api.Repositorios.Abstracciones;

namespace Dalrazo.Salesforce.Api.CasosDeUso.Proveedores;

/// <summary>
/// Caso de uso encargado de devolver un proveedor.
/// </summary>
[CasoDeUso(typeof(IProveedoresDameFicha), Microsoft.Extensions.DependencyInjection.ServiceLifetime.Scoped)]
public class ProveedoresDameFicha : IProveedoresDameFicha
{
    private readonly IUnidadDeTrabajo unidadDeTrabajo;
    private readonly IRepositorioDeProveedores repositorio;

    /// <inheritdoc cref="IProveedoresDameFicha" />
    public ProveedoresDameFicha(IUnidadDeTrabajo p_unidadDeTrabajo, IRepositorioDeProveedores p_repositorio)
    {
        unidadDeTrabajo = p_unidadDeTrabajo;
        repositorio = p_repositorio;
    }

    public ProveedoresDameFichaRespuestaOkProveedor Ejecuta(string p_empgrupo_cod, int p_ggclipr_cod, string p_emp_cod)
    {
        var resultado = unidadDeTrabajo.Ejecuta(() =>
        {
            // Only NoExisteProveedor maps to NoExisteException, carrying the Proveedor message
            // from the ProveedoresActualizaContacto resources; any other value that is not
            // Correcto becomes NotSupportedException.
            var verificacionProveedores = repositorio.VerificaProveedor(p_empgrupo_cod, p_ggclipr_cod);
            if (verificacionProveedores != IRepositorioDeProveedores.VerificacionDatos.Correcto)
                throw verificacionProveedores switch
                {
                    IRepositorioDeProveedores.VerificacionDatos.NoExisteProveedor => new NoExisteException(Recursos.Proveedores.ProveedoresActualizaContacto.Proveedor),
                    _ => new NotSupportedException()
                };

            return repositorio.DameProveedor(p_empgrupo_cod, p_emp_cod, p_ggclipr_cod);
        });

        return MapeaProveedor(resultado);
    }

    /// <summary>
    /// Copies the repository record into the response positionally, so argument order must follow
    /// the response constructor. Tipfactalb, Gvfacnivel_cod and Ggclipr_fac are read through .Value
    /// while the other fields pass as they are. The list use case unwraps the same three fields in
    /// the same way, so the two mappings must change together.
    /// </summary>
    private static ProveedoresDameFichaRespuestaOkProveedor MapeaProveedor(IRepositorioDeProveedores.Proveedor p_proveedor)
    {
        return new(p_proveedor.Sf_ggclipr, p_proveedor.Ggclipr_cod, p_proveedor.Ggclipr_nom, p_proveedor.Rsocial_cod, p_proveedor.Web, p_proveedor.Portes_pd
            , p_proveedor.Albval_sn, p_proveedor.Detaliva_sn, p_proveedor.Tipfactalb.Value, p_proveedor.Gvfacnivel_cod.Value, p_proveedor.N_copfactu, p_proveedor.N_copfaccli
            , p_proveedor.F_alta, p_proveedor.F_baja, p_proveedor.Ncodprove, p_proveedor.Ggmenvio_cod, p_proveedor.Ggvehiculo_cod, p_proveedor.Monedas_cod, p_proveedor.Ggestado_cod
            , p_proveedor.Central_cod, p_proveedor.Gatariftip_def, p_proveedor.Idiomas_cod, p_proveedor.Gvagente_cod, p_proveedor.Ggclipr_fac.Value, p_proveedor.Gaunitip_pr
            , p_proveedor.Factutipo_cod, p_proveedor.Ggalbtip_cod, p_proveedor.Ggfacagrup_cod, p_proveedor.Modo_firma_fact, p_proveedor.Rsocial_nom, p_proveedor.Ggcliclasi
            , p_proveedor.Ggcliprobs);
    }
}
