using Dalrazo.Filtros;
using Dalrazo.Jsons.Modelos;

namespace Dalrazo.Salesforce.Api.Repositorios.Abstracciones;

/// <summary>Acceso a las ofertas de venta, sus revisiones, capítulos y líneas.</summary>
public interface IRepositorioDeOfertasVenta
{
    /// <summary>
    /// Correcto aliases Ok (0) and NoExisteOferta aliases NoExiste (1); NoEsUltimaRevision is 2 and
    /// NoPermite 3. Two names of one value compare equal and cannot both be case labels in the same
    /// switch.
    /// </summary>
    public enum VerificacionOferta { Ok, Correcto = Ok, NoExiste, NoExisteOferta = NoExiste, NoEsUltimaRevision, NoPermite }
    /// <summary>
    /// ActualizaRevision is 0 and is the default of VerificaUltimaRevision; Lectura and Consultar
    /// are both 1.
    /// </summary>
    public enum Permite { ActualizaRevision, Lectura, Consultar = Lectura }

    /// <summary>
    /// Only Ggofetip_cod is non-nullable. When Repositorio.Lee reads a row into a record, it
    /// matches parameter names to columns ignoring case and fills an IDictionary parameter by
    /// deserializing the column's JSON text, so renaming a parameter changes what it receives.
    /// </summary>
    public record Oferta(string Ggofetip_cod, int? N_ofe, DateTime? F_ofe, string? Atte, decimal? I_linext, decimal? I_ofeext, string? Monedas_cod, string? Ggestado_cod, int? N_revision, DateTime? F_caducidad, string? Sf_quote, string? Sf_ggclipr, IDictionary<string, string>? Ggcliclasi, IDictionary<string, string>? Ggcliprobs);
    public record Linea(int? N_lin, string? Descrip, decimal? C_uni1, decimal? Pr_precio, decimal? Pj_dtomed, decimal? I_netoext, decimal? I_brutoemp, string? Gaart_cod, string? Sf_ggofelin, IDictionary<string, string>? Ggofelcla, IDictionary<string, string>? Ggofelobs);
    /// <summary>
    /// Sf_ggofelin, Gaart_cod, Descrip and C_uni1 are required for a new line; price, discount, net
    /// amount, warehouse and delivery date are optional.
    /// </summary>
    public record NuevaLinea(string Sf_ggofelin, string Gaart_cod, string Descrip, string? Gaalmnom_cod, decimal C_uni1, decimal? Pr_precio, decimal? Pj_dtomed, decimal? I_netoext, string? Obser, DateTime? F_entrprev, IDictionary<string, string>? Ggofelcla, IDictionary<string, string>? Ggofelobs);
    public record NuevoCapitulo(string Descrip, NuevaLinea[] Lineas);
    /// <summary>
    /// N_lin, C_uni1 and I_netoext are non-nullable in the result, while price and discount may be
    /// null.
    /// </summary>
    public record LineaCreada(int N_lin, string Gaart_cod, decimal C_uni1, decimal? Pr_precio, decimal? Pj_dtomed, decimal I_netoext);
    public record CapituloCreado(int Orden, string Descrip, LineaCreada[] Lineas);
    /// <summary>
    /// Mirrors the input of CreaOferta: OfertaCreada holds CapituloCreado entries, each holding
    /// LineaCreada, just as p_capitulos holds NuevoCapitulo with NuevaLinea.
    /// </summary>
    public record OfertaCreada(string Ggofetip_cod, int N_ofe, int N_revision, decimal I_ofeext, CapituloCreado[] Capitulos);

    VerificacionOferta VerificaOferta(string p_empgrupo_cod, string p_emp_cod, string p_ggofetip_cod, int p_n_ofe, Permite p_permite);
    VerificacionOferta VerificaRevision(string p_empgrupo_cod, string p_emp_cod, string p_ggofetip_cod, int p_n_ofe, int p_n_revision, Permite p_permite);
    /// <summary>
    /// The only verify method with a default Permite, ActualizaRevision.
    /// </summary>
    VerificacionOferta VerificaUltimaRevision(string p_empgrupo_cod, string p_emp_cod, string p_ggofetip_cod, int p_n_ofe, int p_n_revision, Permite p_permite = Permite.ActualizaRevision);
    OfertaCreada CreaOferta(string p_empgrupo_cod, string p_emp_cod, string p_sf_quote, string p_sf_oportunidad, string p_ggofetip_cod, int p_ggclipr_cod, DateTime p_f_ofe, string p_ggestado_cod, string p_su_ref_ofe, string p_ggestcampa_cod, string p_monedas_cod, string? p_rscodir_env, string? p_rsocdir_fac, NuevoCapitulo[] p_capitulos, IDictionary<string, string>? p_ggofeclasi, IDictionary<string, string>? p_ggofeobs);
    Oferta DameOferta(string p_empgrupo_cod, string p_emp_cod, string p_ggofetip_cod, int p_n_ofe);
    /// <summary>
    /// Through Repositorio.Lista, the shared list helper, a null p_elementos means no paging and a
    /// null p_pagina means page 1.
    /// </summary>
    IEnumerable<Oferta> DameOfertas(string p_empgrupo_cod, string p_emp_cod, Condicion p_filtros, Ordenacion p_orden, int? p_pagina, int? p_elementos);
    Oferta DameRevision(string p_empgrupo_cod, string p_emp_cod, string p_ggofetip_cod, int p_n_ofe, int p_n_revision);
    IEnumerable<Oferta> DameRevisiones(string p_empgrupo_cod, string p_emp_cod, string p_ggofetip_cod, int p_n_ofe, Condicion p_filtros, Ordenacion p_orden, int? p_pagina, int? p_elementos);
    /// <summary>
    /// Through Repositorio.Actualiza, only replace, add and remove are accepted, and remove writes
    /// null.
    /// </summary>
    void ActualizaOferta(string p_empgrupo_cod, string p_emp_cod, string p_ggofetip_cod, int p_n_ofe, int p_n_revision, JsonPatchOperacion[] p_peticion);
    /// <summary>
    /// p_tipo is a string that picks which address of the revision the patch applies to.
    /// </summary>
    void ActualizaDireccion(string p_empgrupo_cod, string p_emp_cod, string p_ggofetip_cod, int p_n_ofe, int p_n_revision, string p_tipo, JsonPatchOperacion[] p_peticion);
    void BorrarOferta(string p_empgrupo_cod, string p_emp_cod, string p_ggofetip_cod, int p_n_ofe, int p_n_revision);
    LineaCreada CreaLinea(string p_empgrupo_cod, string p_emp_cod, string p_ggofetip_cod, int p_n_ofe, int p_n_revision, int p_capitulo, string p_sf_ggofelin, string p_gaart_cod, string p_descrip, string? p_gaalmnom_cod, decimal p_c_uni1, decimal? p_pr_precio, decimal? p_pj_dtomed, string? p_obser, DateTime? p_f_entrprev, IDictionary<string, string>? p_ggofelcla, IDictionary<string, string>? p_ggofelobs);
    Linea DameLinea(string p_empgrupo_cod, string p_emp_cod, string p_ggofetip_cod, int p_n_ofe, int p_n_revision, int p_capitulo, int p_n_lin);
    IEnumerable<Linea> DameLineas(string p_empgrupo_cod, string p_emp_cod, string p_ggofetip_cod, int p_n_ofe, int p_n_revision, int p_capitulo, Condicion p_filtros, Ordenacion p_orden, int? p_pagina, int? p_elementos);
    void ActualizaLinea(string p_empgrupo_cod, string p_emp_cod, string p_ggofetip_cod, int p_n_ofe, int p_n_revision, int p_capitulo, int p_n_lin, JsonPatchOperacion[] p_peticion);
    void EliminarLinea(string p_empgrupo_cod, string p_emp_cod, string p_ggofetip_cod, int p_n_ofe, int p_n_revision, int p_capitulo, int p_n_lin);
}
