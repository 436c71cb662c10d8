/*
 * A data-access contract for clients, their contacts and their addresses that mirrors the client
 * use-case contracts but has its own record types. Check methods answer with VerificacionDatos,
 * which has only two distinct values. Addresses are written with a kind code string and read with
 * the nested TipoDireccion enum. Some methods take the keys in a different order from the matching
 * use case, so calls should be matched by parameter name.
 */
using Dalrazo.Filtros;
using Dalrazo.Jsons.Modelos;

namespace Dalrazo.Salesforce.Api.Repositorios.Abstracciones;

public interface IRepositorioDeClientes
{
    /// <summary>
    /// Checks a client by group and client code only, without p_emp_cod.
    /// </summary>
    VerificacionDatos VerificaCliente(string p_empgrupo_cod, int p_ggclipr_cod);
    /// <summary>
    /// Checks by p_contactip_cod alone, with no client or group key.
    /// </summary>
    VerificacionDatos VerificaContacto(string p_contactip_cod);
    VerificacionDatos VerificaContactoCliente(string p_empgrupo_cod, int p_ggclipr_cod, string p_contactip_cod, string p_nombre);

    /// <summary>
    /// Same parameters and order as IClientesCrea.Ejecuta, but p_rsoccondi is this interface's
    /// CondicionCliente and the new code comes back as a bare int.
    /// </summary>
    int CreaCliente(string p_empgrupo_cod, string p_emp_cod, string p_sf_ggclipr, string p_ggclipr_nom, string p_rsocial_cod, string? p_web, string? p_portes_pd, string p_albval_sn, string p_detaliva_sn, int p_tipfactalb, int p_gvfacnivel_cod, int? p_n_copfactu, int? p_n_copfaccli, DateTime? p_f_alta, DateTime? p_f_baja, string p_ncodprove, string? p_ggmenvio_cod, string? p_ggvehiculo_cod, string p_monedas_cod, string? p_ggestado_cod, int? p_central_cod, string? p_gatariftip_def, string? p_idiomas_cod, int? p_gvagente_cod, int p_ggclipr_fac, string p_gaunitip_pr, string? p_factutipo_cod, string? p_ggalbtip_cod, string? p_ggfacagrup_cod, string? p_modo_firma_fact, string? p_rsocial_nom, CondicionCliente p_rsoccondi, IDictionary<string, string?>? p_ggcliclasi, IDictionary<string, string?>? p_ggcliprobs);
    void ActualizaCliente(string p_empgrupo_cod, string p_emp_cod, int p_ggclipr_cod, JsonPatchOperacion[] p_peticion);
    /// <summary>
    /// Takes p_emp_cod before p_ggclipr_cod, while IClientesDameFicha takes p_ggclipr_cod first.
    /// </summary>
    Cliente DameCliente(string p_empgrupo_cod, string p_emp_cod, int p_ggclipr_cod);
    /// <summary>
    /// Yields an IEnumerable while the list use case returns an array, so the sequence has to be
    /// materialised, e.g. with ToArray, when it is mapped.
    /// </summary>
    IEnumerable<Cliente> DameClientes(string p_empgrupo_cod, string p_emp_cod, Condicion p_filtros, Ordenacion p_orden, int? p_pagina, int? p_elementos);

    void CreaContacto(string p_empgrupo_cod, int p_ggclipr_cod, string p_emp_cod, string p_sf_cod, string p_contactip_cod, string p_nombre, string? p_telefonos, string? p_telefax, string? p_e_mail, string? p_comentario, string? p_telefmovil, string? p_rsocdir_cod, IDictionary<string, string?>? p_rsoccontacla);
    /// <summary>
    /// The keys run p_empgrupo_cod, p_emp_cod, p_ggclipr_cod, p_contactip_cod, p_nombre, whereas
    /// IClientesActualizaContacto puts p_emp_cod after p_nombre.
    /// </summary>
    void ActualizaContacto(string p_empgrupo_cod, string p_emp_cod, int p_ggclipr_cod, string p_contactip_cod, string p_nombre, JsonPatchOperacion[] p_peticion);
    void EliminaContacto(string p_empgrupo_cod, int p_ggclipr_cod, string p_contactip_cod, string p_nombre, string p_emp_cod);
    /// <summary>
    /// The Contacto reply has no Rsoccontacla map, unlike the use-case contact replies.
    /// </summary>
    Contacto DameContacto(string p_empgrupo_cod, int p_ggclipr_cod, string p_contactip_cod, string p_nombre);
    IEnumerable<Contacto> DameContactos(string p_empgrupo_cod, int p_ggclipr_cod, Condicion? p_filtros, Ordenacion? p_orden, int? p_pagina, int? p_elementos);

    // p_tipo: the stored code of the kind (ValorEnum of the use case's parameter enum).
    string CreaDireccion(string p_empgrupo_cod, string p_emp_cod, int p_ggclipr_cod, string p_tipo, string? p_rscodir_nom, string? p_dir, string? p_cod_postal, string? p_iso_cod, string? p_provi_cod, string? p_poblac_cod, string? p_poblac_nom, string? p_telefonos, string? p_telefax, string? p_e_mail, string? p_ggmenvio_cod);
    /// <summary>
    /// p_tipo is a code string, as it is for CreaDireccion.
    /// </summary>
    void ActualizaDireccion(string p_empgrupo_cod, string p_emp_cod, int p_ggclipr_cod, string p_tipo, JsonPatchOperacion[] p_peticion);
    void EliminaDireccion(string p_empgrupo_cod, string p_emp_cod, int p_ggclipr_cod, string p_tipo);
    /// <summary>
    /// Reads with the enum instead of a code; PrincipalClienteSumi, SuministroCliente and
    /// DireccionDeEnvio share the numbers 0 to 2 with the use case's Tipo.
    /// </summary>
    Direccion DameDireccion(string p_empgrupo_cod, int p_ggclipr_cod, Direccion.TipoDireccion p_tipo);
    IEnumerable<Direccion> DameDirecciones(string p_empgrupo_cod, int p_ggclipr_cod, Condicion p_filtros, Ordenacion p_orden, int? p_pagina, int? p_elementos);

    /// <summary>
    /// Only two distinct values exist: Correcto equals Ok (0), and NoExisteCliente and
    /// EmpresaIncorrecta both equal Inexistente (1), so those two cannot be told apart, and
    /// default(VerificacionDatos) is Ok.
    /// </summary>
    public enum VerificacionDatos { Ok, Inexistente, Correcto = Ok, NoExisteCliente = Inexistente, EmpresaIncorrecta = Inexistente }

    public record CondicionCliente(string? Descrip, string Fpago_cod, int? Diapag1, int? Diapag2, int? Diapag3, string Fin_mes_sn, int? Diapag4);

    /// <summary>
    /// Tipfactalb, Gvfacnivel_cod and Ggclipr_fac are int? here but int in the client use-case
    /// replies, so a null must be resolved when mapping; Rsoccondi may be null.
    /// </summary>
    public record Cliente(string Sf_ggclipr, int Ggclipr_cod, string Ggclipr_nom, string Rsocial_cod, string? Web, decimal? Riesgocon, string? Portes_pd, string Albval_sn, string Detaliva_sn, int? Tipfactalb, int? Gvfacnivel_cod, int? N_copfactu, int? N_copfaccli, DateTime? F_alta, DateTime? F_baja, string Ncodprove, string? Ggmenvio_cod, string? Ggvehiculo_cod, string Monedas_cod, string? Ggestado_cod, int? Central_cod, string? Gatariftip_def, string? Idiomas_cod, int? Gvagente_cod, int? Ggclipr_fac, string Gaunitip_pr, string? Factutipo_cod, string? Ggalbtip_cod, string? Ggfacagrup_cod, string? Modo_firma_fact, string? Rsocial_nom, CondicionCliente? Rsoccondi, IDictionary<string, string?>? Ggcliclasi, IDictionary<string, string?>? Ggcliprobs);

    public record Contacto(string? Sf_ggclicontdef, string Contactip_cod, string Nombre, string? Telefonos, string? Telefax, string? Email, string? Comentario, string? Telefmovil, string? Rsocdir_cod);

    /// <summary>
    /// Rsocdir_cod is the only required string.
    /// </summary>
    public record Direccion(string? Sf_rsocdir, Direccion.TipoDireccion Tipo, string Rsocdir_cod, string? Rscodir_nom, string? Dir, string? Cod_postal, string? Iso_cod, string? Provi_cod, string? Poblac_cod, string? Poblac_nom, string? Telefonos, string? Telefax, string? E_mail, string? Ggmenvio_cod)
    {
        // Stored codes: PR, SU, EN, CO, PA, in this order.
        public enum TipoDireccion
        {
            /// <summary>
            /// Numbered 0 to 4 by position, so DireccionDeEnvio is 2 and is stored as EN.
            /// </summary>
            PrincipalClienteSumi, SuministroCliente, DireccionDeEnvio, CobroRecibosCliente, PagoRecibosCliente,
            /// <summary>
            /// Each alias shares the number of the member it names: Cliente is 0, AlbaranAsociado
            /// 1, Envio 2, CobrosFacturas 3 and EnvioNocturno 4; ToString on such a value may
            /// return either name.
            /// </summary>
            Cliente = PrincipalClienteSumi, AlbaranAsociado = SuministroCliente, Envio = DireccionDeEnvio, CobrosFacturas = CobroRecibosCliente, EnvioNocturno = PagoRecibosCliente
        }
    }
}
