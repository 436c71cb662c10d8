/*
 * Creates a sales offer with its chapters and lines, linked to two external codes (p_sf_quote and
 * p_sf_oportunidad), and returns the stored numbers and amounts. Inside one unit-of-work delegate
 * it checks, in order, the company, the client, the quote code and the opportunity code. It throws
 * on the first failure, so CreaOferta is not reached. The input chapters are copied into
 * repository records, and the offer the repository returns is copied again into the response shape
 * outside the delegate.
 */
using Microsoft.Extensions.DependencyInjection;
using Dalrazo.Bd.Servicios;
using Dalrazo.CasosDeUso.Atributos;
using Dalrazo.CasosDeUso.Excepciones;
using Dalrazo.Salesforce.Api.CasosDeUso.Abstracciones.OfertasVenta;
using Dalrazo.Salesforce.Api.Repositorios.Abstracciones;
using System.Linq;

namespace Dalrazo.Salesforce.Api.CasosDeUso.OfertasVenta;

[CasoDeUso(typeof(IOfertasVentaCrea), ServiceLifetime.Scoped)]
public class OfertasVentaCrea : IOfertasVentaCrea
{
    private readonly IUnidadDeTrabajo unidadDeTrabajo;
    private readonly IRepositorioDeOfertasVenta repositorioDeOfertasVenta;
    private readonly IRepositorioDeClientes repositorioDeClientes;
    private readonly IRepositorioDeValidaciones repositorioDeValidaciones;

    public OfertasVentaCrea(
        IUnidadDeTrabajo p_unidadDeTrabajo,
        IRepositorioDeOfertasVenta p_repositorioDeOfertasVenta,
        IRepositorioDeClientes p_repositorioDeClientes,
        IRepositorioDeValidaciones p_repositorioDeValidaciones)
    {
        unidadDeTrabajo = p_unidadDeTrabajo;
        repositorioDeOfertasVenta = p_repositorioDeOfertasVenta;
        repositorioDeClientes = p_repositorioDeClientes;
        repositorioDeValidaciones = p_repositorioDeValidaciones;
    }
     
    public IOfertasVentaCrea.Oferta Ejecuta(
        string p_empgrupo_cod,
        string p_emp_cod,
        string p_sf_quote,
        string p_sf_oportunidad,
        string p_ggofetip_cod,
        int p_ggclipr_cod,
        string? p_rscodir_env,
        string? p_rsocdir_fac,
        DateTime p_f_ofe,
        string p_ggestado_cod,
        string p_su_ref_ofe,
        string p_ggestcampa_cod,
        string p_monedas_cod,
        IOfertasVentaCrea.Capitulo[] p_capitulos,
        IDictionary<string, string>? p_ggofeclasi,
        IDictionary<string, string>? p_ggofeobs)
    {
        // The created offer returned by the delegate comes back from unidadDeTrabajo.Ejecuta and
        // is mapped to the response after it.
        var oferta = unidadDeTrabajo.Ejecuta(() =>
        {
            {

                // For the company check, NoExisteEmpresa gives NoExisteException and any other
                // non-Ok value gives NotSupportedException.
                IRepositorioDeValidaciones.VerificacionDatos verificacionDatos = repositorioDeValidaciones.VerificaEmpresa(
                    p_empgrupo_cod,
                    p_emp_cod);

                if (verificacionDatos != IRepositorioDeValidaciones.VerificacionDatos.Ok)
                {
                    switch (verificacionDatos)
                    {
                        case IRepositorioDeValidaciones.VerificacionDatos.NoExisteEmpresa:
                            throw new NoExisteException();

                        default:
                            throw new NotSupportedException();
                    }
                }
            }

            {
                // The client is checked by group and client code only, without the company code.
                IRepositorioDeClientes.VerificacionDatos verificacionDatos = repositorioDeClientes.VerificaCliente(
                    p_empgrupo_cod,
                    p_ggclipr_cod);

                if (verificacionDatos != IRepositorioDeClientes.VerificacionDatos.Ok)
                {
                    switch (verificacionDatos)
                    {
                        case IRepositorioDeClientes.VerificacionDatos.NoExisteCliente:
                            throw new NoExisteException();

                        default:
                            throw new NotSupportedException();
                    }
                }
            }

            {
                // The quote code is checked under the kind "REVISION". A code that is already
                // registered is refused with NoPermitidoException rather than NoExisteException,
                // because the problem is a duplicate, not a missing record.
                IRepositorioDeValidaciones.VerificacionCodigoSf verificacionDatos =  repositorioDeValidaciones.VerificaCodigoSf(
                    p_empgrupo_cod,
                    p_emp_cod,
                    p_sf_quote,
                    "REVISION");

                if (verificacionDatos != IRepositorioDeValidaciones.VerificacionCodigoSf.Ok)
                {
                    switch (verificacionDatos)
                    {
                        case IRepositorioDeValidaciones.VerificacionCodigoSf.YaExisteCodigoSf:
                            throw new NoPermitidoException();

                        default:
                            throw new NotSupportedException();
                    }
                }
            }

            {
                // The same duplicate check is applied to the opportunity code, this time under the
                // kind "OFERTA". Because both codes are checked before creation, a code that is
                // already registered stops the request here and no offer is created.
                IRepositorioDeValidaciones.VerificacionCodigoSf verificacionDatos = repositorioDeValidaciones.VerificaCodigoSf(
                    p_empgrupo_cod,
                    p_emp_cod,
                    p_sf_oportunidad,
                    "OFERTA");

                if (verificacionDatos != IRepositorioDeValidaciones.VerificacionCodigoSf.Ok)
                {
                    switch (verificacionDatos)
                    {
                        case IRepositorioDeValidaciones.VerificacionCodigoSf.YaExisteCodigoSf:
                            throw new NoPermitidoException();

                        default:
                            throw new NotSupportedException();
                    }
                }
            }

            // Chapters and their lines are copied into repository records, and the inner and outer
            // ToArray calls build the arrays before CreaOferta runs. For example, two chapters
            // with three and one lines become a two-element NuevoCapitulo array holding arrays of
            // three and one NuevaLinea. A null p_capitulos, or a chapter with null Lineas, makes
            // Select throw ArgumentNullException, while an empty array passes through as empty.
            return repositorioDeOfertasVenta.CreaOferta(
                p_empgrupo_cod,
                p_emp_cod,
                p_sf_quote,
                p_sf_oportunidad,
                p_ggofetip_cod,
                p_ggclipr_cod,
                p_f_ofe,
                p_ggestado_cod,
                p_su_ref_ofe,
                p_ggestcampa_cod,
                p_monedas_cod,
                p_rscodir_env,
                p_rsocdir_fac,
                p_capitulos.Select(p => new IRepositorioDeOfertasVenta.NuevoCapitulo(
                    p.Descrip,
                    p.Lineas.Select(p_linea => new IRepositorioDeOfertasVenta.NuevaLinea(
                        p_linea.Sf_ggofelin,
                        p_linea.Gaart_cod,
                        p_linea.Descrip,
                        p_linea.Gaalmnom_cod,
                        p_linea.C_uni1,
                        p_linea.Pr_precio,
                        p_linea.Pj_dtomed,
                        p_linea.I_netoext,
                        p_linea.Obser,
                        p_linea.F_entrprev,
                        p_linea.Ggofelcla,
                        p_linea.Ggofelobs)).ToArray())).ToArray(),
                p_ggofeclasi,
                p_ggofeobs);
        });

        // The response is mapped outside the unit of work from the repository result. Chapter
        // Orden and line N_lin come from the stored offer, since the input lines carry no line
        // number. Line descriptions, observations and dictionaries are not echoed back.
        return new IOfertasVentaCrea.Oferta(
            oferta.Ggofetip_cod,
            oferta.N_ofe,
            oferta.N_revision,
            oferta.I_ofeext,
            oferta.Capitulos
            .Select(p => new IOfertasVentaCrea.Oferta.Capitulo(
                p.Orden,
                p.Descrip,
                p.Lineas.Select(p_linea => new IOfertasVentaCrea.Oferta.Capitulo.Linea(
                    p_linea.N_lin,
                    p_linea.Gaart_cod,
                    p_linea.C_uni1,
                    p_linea.Pr_precio,
                    p_linea.Pj_dtomed,
                    p_linea.I_netoext)).ToArray())).ToArray());
    }
}
