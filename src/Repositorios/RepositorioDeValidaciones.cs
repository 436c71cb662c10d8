using Dalrazo.Bd.Servicios;
using Dalrazo.CasosDeUso.Excepciones;
using Dalrazo.Salesforce.Api.Repositorios.Abstracciones;
using static Dalrazo.Salesforce.Api.Repositorios.Abstracciones.IRepositorioDeValidaciones;

namespace Dalrazo.Salesforce.Api.Repositorios;

/// <summary>Las comprobaciones de empresa y de código Salesforce libre; su SQL sirve también a otros repositorios.</summary>
public class RepositorioDeValidaciones(UnidadDeTrabajo p_unidadDeTrabajo) : Repositorio(p_unidadDeTrabajo), IRepositorioDeValidaciones
{
    /// <summary>La empresa (@p_empgrupo_cod, @p_emp_cod).</summary>
    internal const string Empresa = "select 1 from emp where empgrupo_cod = @p_empgrupo_cod and emp_cod = @p_emp_cod";

    /// <summary>Las filas del grupo y la empresa que llevan el código @p_sf_cod en la columna que p_tipo dice (GGCLIPR, REVISION u OFERTA).</summary>
    internal static string CodigoSf(string p_tipo) => "select 1 from " + p_tipo switch
    {
        "GGCLIPR" => "ggclipr where sf_ggclipr",
        "REVISION" => "ggofe where sf_quote",
        "OFERTA" => "ggofe where sf_oportunidad",
        _ => throw new ParametrosIncorrectosException($"Tipo de código desconocido: {p_tipo}.")
    } + " = @p_sf_cod and empgrupo_cod = @p_empgrupo_cod and emp_cod = @p_emp_cod";

    public VerificacionDatos VerificaEmpresa(string p_empgrupo_cod, string p_emp_cod) =>
        Existe(Empresa, new { p_empgrupo_cod, p_emp_cod }) ? VerificacionDatos.Ok : VerificacionDatos.NoExisteEmpresa;

    public VerificacionCodigoSf VerificaCodigoSf(string p_empgrupo_cod, string p_emp_cod, string p_sf_cod, string p_tipo) =>
        Existe(CodigoSf(p_tipo), new { p_empgrupo_cod, p_emp_cod, p_sf_cod }) ? VerificacionCodigoSf.YaExisteCodigoSf : VerificacionCodigoSf.Ok;
}
