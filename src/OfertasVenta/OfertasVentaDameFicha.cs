/*
 * Returns the header of a sales offer after checking that it may be consulted. Inside the
 * unit-of-work delegate, VerificaOferta is called with Permite.Consultar, and only an Ok result
 * leads to DameOferta. The repository record is then mapped to the response outside the delegate.
 * No revision number is passed, so the repository decides which revision the header shows.
 */
using Microsoft.Extensions.DependencyInjection;
using Dalrazo.Bd.Servicios;
using Dalrazo.CasosDeUso.Atributos;
using Dalrazo.CasosDeUso.Excepciones;
using Dalrazo.Salesforce.Api.CasosDeUso.Abstracciones.OfertasVenta;
using Dalrazo.Salesforce.Api.CasosDeUso.Recursos.OfertasVenta;
using Dalrazo.Salesforce.Api.Repositorios.Abstracciones;

namespace Dalrazo.Salesforce.Api.CasosDeUso.OfertasVenta;

[CasoDeUso(typeof(IOfertasVentaDameFicha), ServiceLifetime.Scoped)]
public class OfertasVentaDameFicha : IOfertasVentaDameFicha
{
    private readonly IUnidadDeTrabajo unidadDeTrabajo;
    private readonly IRepositorioDeOfertasVenta repositorio;

    public OfertasVentaDameFicha(
        IUnidadDeTrabajo p_unidadDeTrabajo,
        IRepositorioDeOfertasVenta p_repositorio)
    {
        unidadDeTrabajo = p_unidadDeTrabajo;
        repositorio = p_repositorio;
    }

    public IOfertasVentaDameFicha.OfertasVentaDameFichaRespuestaOkOferta Ejecuta(
        string p_empgrupo_cod,
        string p_emp_cod,
        string p_ggofetip_cod,
        int p_n_ofe)
    {
        var oferta = unidadDeTrabajo.Ejecuta(() =>
        {
            IRepositorioDeOfertasVenta.VerificacionOferta verificacionOferta = repositorio.VerificaOferta(
                p_empgrupo_cod,
                p_emp_cod,
                p_ggofetip_cod,
                p_n_ofe,
                IRepositorioDeOfertasVenta.Permite.Consultar
                );

            if (verificacionOferta != IRepositorioDeOfertasVenta.VerificacionOferta.Ok)
            {
                switch (verificacionOferta)
                {
                    case IRepositorioDeOfertasVenta.VerificacionOferta.NoExiste:
                        // A missing offer raises NoExisteException carrying a resource text, and
                        // any other non-Ok value raises NotSupportedException.
                        throw new NoExisteException(Recursos.OfertasVenta.OfertasVentaDameRevision.Revision);

                    default:
                        throw new NotSupportedException();
                }
            }

            return repositorio.DameOferta(
                p_empgrupo_cod,
                p_emp_cod,
                p_ggofetip_cod,
                p_n_ofe);
        });

        // Mapping runs after the delegate returns, outside the unit of work.
        return MapeaOferta(oferta);
    }

    /// <summary>
    /// The repository record has nullable fields. N_ofe, F_ofe, I_linext, I_ofeext and N_revision
    /// are required here, and .Value throws InvalidOperationException if any of them is null.
    /// F_caducidad and the codes and dictionaries pass through unchanged, null or not.
    /// </summary>
    private static IOfertasVentaDameFicha.OfertasVentaDameFichaRespuestaOkOferta MapeaOferta(IRepositorioDeOfertasVenta.Oferta p_oferta)
    {
        return new IOfertasVentaDameFicha.OfertasVentaDameFichaRespuestaOkOferta(
            p_oferta.Ggofetip_cod, 
            p_oferta.N_ofe!.Value, 
            p_oferta.F_ofe!.Value, 
            p_oferta.Atte, 
            p_oferta.I_linext!.Value, 
            p_oferta.I_ofeext!.Value, 
            p_oferta.Monedas_cod, 
            p_oferta.Ggestado_cod, 
            p_oferta.N_revision!.Value, 
            p_oferta.F_caducidad,
            p_oferta.Sf_quote,
            p_oferta.Sf_ggclipr,
            p_oferta.Ggcliclasi,
            p_oferta.Ggcliprobs);
    }
}
