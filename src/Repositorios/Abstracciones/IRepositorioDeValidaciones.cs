/*
 * Declares the company check and the Salesforce-code uniqueness check, each answering with its own
 * enum.
 */
namespace Dalrazo.Salesforce.Api.Repositorios.Abstracciones;

public interface IRepositorioDeValidaciones
{
    VerificacionDatos VerificaEmpresa(string p_empgrupo_cod, string p_emp_cod);

    // p_tipo: GGCLIPR, REVISION or OFERTA.
    VerificacionCodigoSf VerificaCodigoSf(string p_empgrupo_cod, string p_emp_cod, string p_sf_cod, string p_tipo);

    /// <summary>
    /// Ok and Correcto share 0, and NoExisteEmpresa, EmpresaIncorrecta and NoExisteEmpGrupo all
    /// share 1.
    /// </summary>
    public enum VerificacionDatos { Ok, NoExisteEmpresa, Correcto = Ok, EmpresaIncorrecta = NoExisteEmpresa, NoExisteEmpGrupo = NoExisteEmpresa }

    public enum VerificacionCodigoSf { Ok, YaExisteCodigoSf, Correcto = Ok, CodigoIncorrecta = YaExisteCodigoSf }
}
