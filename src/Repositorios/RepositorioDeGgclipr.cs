/*
 * Holds the SQL shared by customers and suppliers, parameterised by a clipr value and by a map
 * from stored address-type codes to enum members, both given by the derived class. Verifications,
 * lists and record updates require the row's clipr to match. Single reads and contact or address
 * writes key on group and code alone. Creation writes the razón social if it is missing, then the
 * ggclipr row. Addresses live in rsocdir and are numbered per razón social by Direcciones.Crea
 * (existing codes 1, 2 and 7 give 8), and are read back with the type code translated to its
 * member name. Each statement runs on the unit of work's connection and transaction through the
 * Repositorio helpers.
 */
using Dalrazo.Bd.Servicios;
using Dalrazo.CasosDeUso.Excepciones;
using Dalrazo.Filtros;
using Dalrazo.Jsons.Modelos;
using Dalrazo.Salesforce.Api.Repositorios.Abstracciones;

namespace Dalrazo.Salesforce.Api.Repositorios;

/// <summary>Lo común de clientes (clipr C) y proveedores (clipr P): ggclipr, sus contactos (ggclicont) y sus direcciones de un tipo (rsocdir), cuyo código guardado se lee en el enumerado del tipo que da p_tipos.</summary>
public abstract class RepositorioDeGgclipr(UnidadDeTrabajo p_unidadDeTrabajo, string p_clipr, IReadOnlyDictionary<string, Enum> p_tipos) : Repositorio(p_unidadDeTrabajo)
{
    /// <summary>
    /// These are the record columns a patch may set and a list may filter or order on, matched
    /// ignoring case. The list includes riesgocon and the payment-condition columns, but not
    /// rsocial_nom, which comes only from the join.
    /// </summary>
    private static readonly string[] Campos = ["sf_ggclipr", "ggclipr_cod", "ggclipr_nom", "rsocial_cod", "web", "riesgocon", "portes_pd", "albval_sn", "detaliva_sn", "tipfactalb", "gvfacnivel_cod", "n_copfactu", "n_copfaccli", "f_alta", "f_baja", "ncodprove", "ggmenvio_cod", "ggvehiculo_cod", "monedas_cod", "ggestado_cod", "central_cod", "gatariftip_def", "idiomas_cod", "gvagente_cod", "ggclipr_fac", "gaunitip_pr", "factutipo_cod", "ggalbtip_cod", "ggfacagrup_cod", "modo_firma_fact", "descrip", "fpago_cod", "diapag1", "diapag2", "diapag3", "fin_mes_sn", "diapag4", "ggcliclasi", "ggcliprobs"];
    /// <summary>
    /// Contact columns for patches, filters and order; rsoccontacla is the jsonb column that
    /// CreaContacto fills from p_rsoccontacla.
    /// </summary>
    private static readonly string[] CamposContacto = ["sf_ggclicontdef", "contactip_cod", "nombre", "telefonos", "telefax", "email", "comentario", "telefmovil", "rsocdir_cod", "rsoccontacla"];
    private const string Clave = "empgrupo_cod = @p_empgrupo_cod and ggclipr_cod = @p_ggclipr_cod";
    /// <summary>
    /// A contact is identified by type and name together within one customer or supplier.
    /// </summary>
    private const string ClaveContacto = Clave + " and contactip_cod = @p_contactip_cod and nombre = @p_nombre";
    /// <summary>
    /// The where clause does not single out one row, so update and delete act on every address of
    /// that type code.
    /// </summary>
    private const string ClaveDireccion = Clave + " and tipo = @p_tipo";
    // La fila de ggclipr del código, si es de este clipr: un código de cliente no es de proveedor ni al revés.
    private const string DelClipr = "select 1 from ggclipr where " + Clave + " and clipr = @p_clipr";
    /// <summary>
    /// Left join, so a record whose razón social row is missing still reads with rsocial's columns
    /// null; using merges rsocial_cod into one column.
    /// </summary>
    private const string Ficha = "select * from ggclipr left join rsocial using (rsocial_cod)";
    // El tipo guardado se lee como el nombre del valor de su enumerado (v_codigos y v_nombres, en el mismo orden).
    private static readonly string SelectDireccion = $"select {Direcciones.Columnas}, (@v_nombres::text[])[array_position(@v_codigos::text[], tipo)] as tipo from rsocdir";
    /// <summary>
    /// Each code and its member name sit at the same position in codigos and nombres, since a
    /// Dictionary's Keys and Values come in matching order. SelectDireccion relies on that pairing,
    /// for example "SU" beside "SuministroCliente".
    /// </summary>
    private readonly string[] codigos = [.. p_tipos.Keys];
    private readonly string[] nombres = [.. p_tipos.Values.Select(t => t.ToString())];

    /// <summary>
    /// True only when the code exists in the group with this repository's clipr.
    /// </summary>
    protected bool Verifica(string p_empgrupo_cod, int p_ggclipr_cod) =>
        Existe(DelClipr, new { p_empgrupo_cod, p_ggclipr_cod, p_clipr });

    /// <summary>
    /// Looks only at the contactip catalogue, not at any customer or supplier.
    /// </summary>
    protected bool VerificaTipoContacto(string p_contactip_cod) =>
        Existe("select 1 from contactip where contactip_cod = @p_contactip_cod", new { p_contactip_cod });

    /// <summary>
    /// Joins ggclicont to ggclipr, so a contact counts only when its owner has this clipr.
    /// </summary>
    protected bool VerificaContactoDe(string p_empgrupo_cod, int p_ggclipr_cod, string p_contactip_cod, string p_nombre) =>
        Existe($"select 1 from ggclicont join ggclipr using (empgrupo_cod, ggclipr_cod) where {ClaveContacto} and clipr = @p_clipr", new { p_empgrupo_cod, p_ggclipr_cod, p_contactip_cod, p_nombre, p_clipr });

    /// <summary>Crea la fila de ggclipr, y su razón social si falta; la condición de pago, si la hay, en sus columnas.</summary>
    protected int Crea(string p_empgrupo_cod, string p_emp_cod, string p_sf_ggclipr, string p_ggclipr_nom, string p_rsocial_cod, string p_web, string p_portes_pd, string p_albval_sn, string p_detaliva_sn, int p_tipfactalb, int p_gvfacnivel_cod, int? p_n_copfactu, int? p_n_copfaccli, DateTime? p_f_alta, DateTime? p_f_baja, string p_ncodprove, string p_ggmenvio_cod, string p_ggvehiculo_cod, string p_monedas_cod, string p_ggestado_cod, int? p_central_cod, string p_gatariftip_def, string p_idiomas_cod, int? p_gvagente_cod, int p_ggclipr_fac, string p_gaunitip_pr, string p_factutipo_cod, string p_ggalbtip_cod, string p_ggfacagrup_cod, string p_modo_firma_fact, string p_rsocial_nom, object p_ggcliclasi, object p_ggcliprobs, IRepositorioDeClientes.CondicionCliente p_condicion = null)
    {
        // Runs first, so the razón social the new row points to exists. On conflict do nothing
        // leaves an existing one unchanged, name included, so p_rsocial_nom only names a new one.
        Ejecuta("insert into rsocial (rsocial_cod, rsocial_nom) values (@p_rsocial_cod, @p_rsocial_nom) on conflict do nothing", new { p_rsocial_cod, p_rsocial_nom });
        // Returns the ggclipr_cod the insert reports for the new row. A null p_condicion leaves
        // all seven payment columns null, and null dictionaries go in as SQL null through Json.
        return Valor<int>("""
            insert into ggclipr (empgrupo_cod, clipr, emp_cod, sf_ggclipr, ggclipr_nom, rsocial_cod, web, portes_pd, albval_sn, detaliva_sn, tipfactalb, gvfacnivel_cod, n_copfactu, n_copfaccli, f_alta, f_baja, ncodprove, ggmenvio_cod, ggvehiculo_cod, monedas_cod, ggestado_cod, central_cod, gatariftip_def, idiomas_cod, gvagente_cod, ggclipr_fac, gaunitip_pr, factutipo_cod, ggalbtip_cod, ggfacagrup_cod, modo_firma_fact, descrip, fpago_cod, diapag1, diapag2, diapag3, fin_mes_sn, diapag4, ggcliclasi, ggcliprobs)
            values (@p_empgrupo_cod, @p_clipr, @p_emp_cod, @p_sf_ggclipr, @p_ggclipr_nom, @p_rsocial_cod, @p_web, @p_portes_pd, @p_albval_sn, @p_detaliva_sn, @p_tipfactalb, @p_gvfacnivel_cod, @p_n_copfactu, @p_n_copfaccli, @p_f_alta, @p_f_baja, @p_ncodprove, @p_ggmenvio_cod, @p_ggvehiculo_cod, @p_monedas_cod, @p_ggestado_cod, @p_central_cod, @p_gatariftip_def, @p_idiomas_cod, @p_gvagente_cod, @p_ggclipr_fac, @p_gaunitip_pr, @p_factutipo_cod, @p_ggalbtip_cod, @p_ggfacagrup_cod, @p_modo_firma_fact, @v_descrip, @v_fpago_cod, @v_diapag1, @v_diapag2, @v_diapag3, @v_fin_mes_sn, @v_diapag4, @v_clasi::jsonb, @v_obs::jsonb)
            returning ggclipr_cod
            """, new
        {
            p_empgrupo_cod, p_clipr, p_emp_cod, p_sf_ggclipr, p_ggclipr_nom, p_rsocial_cod, p_web, p_portes_pd, p_albval_sn, p_detaliva_sn, p_tipfactalb, p_gvfacnivel_cod, p_n_copfactu, p_n_copfaccli, p_f_alta, p_f_baja, p_ncodprove, p_ggmenvio_cod, p_ggvehiculo_cod, p_monedas_cod, p_ggestado_cod, p_central_cod, p_gatariftip_def, p_idiomas_cod, p_gvagente_cod, p_ggclipr_fac, p_gaunitip_pr, p_factutipo_cod, p_ggalbtip_cod, p_ggfacagrup_cod, p_modo_firma_fact,
            v_descrip = p_condicion?.Descrip, v_fpago_cod = p_condicion?.Fpago_cod, v_diapag1 = p_condicion?.Diapag1, v_diapag2 = p_condicion?.Diapag2, v_diapag3 = p_condicion?.Diapag3, v_fin_mes_sn = p_condicion?.Fin_mes_sn, v_diapag4 = p_condicion?.Diapag4,
            v_clasi = Json(p_ggcliclasi), v_obs = Json(p_ggcliprobs)
        });
    }

    /// <summary>
    /// Keys on group and code only, with no clipr; gives default(T) when no row matches.
    /// </summary>
    protected T DameFicha<T>(string p_empgrupo_cod, int p_ggclipr_cod) =>
        Dame<T>($"{Ficha} where {Clave}", new { p_empgrupo_cod, p_ggclipr_cod }).FirstOrDefault();

    /// <summary>
    /// Scoped to group, company and clipr. Filter and order fields must be in Campos, and the
    /// default order is ggclipr_cod.
    /// </summary>
    protected T[] DameLista<T>(string p_empgrupo_cod, string p_emp_cod, Condicion p_filtros, Ordenacion p_orden, int? p_pagina, int? p_elementos) =>
        Lista<T>(Ficha, "empgrupo_cod = @p_empgrupo_cod and emp_cod = @p_emp_cod and clipr = @p_clipr", new { p_empgrupo_cod, p_emp_cod, p_clipr }, Campos, p_filtros, p_orden, "ggclipr_cod", p_pagina, p_elementos);

    /// <summary>
    /// Patch fields are checked against Campos. Because clipr is in the where clause, a code of the
    /// other kind counts as missing and raises NoExisteException.
    /// </summary>
    protected void ActualizaFicha(string p_empgrupo_cod, int p_ggclipr_cod, JsonPatchOperacion[] p_peticion) =>
        Actualiza("ggclipr", Campos, p_peticion, $"{Clave} and clipr = @p_clipr", new { p_empgrupo_cod, p_ggclipr_cod, p_clipr });

    // Contactos: las firmas son las mismas en IRepositorioDeClientes e IRepositorioDeProveedores, así que estos métodos los implementan en los dos.
    public void CreaContacto(string p_empgrupo_cod, int p_ggclipr_cod, string p_emp_cod, string p_sf_cod, string p_contactip_cod, string p_nombre, string p_telefonos, string p_telefax, string p_e_mail, string p_comentario, string p_telefmovil, string p_rsocdir_cod, IDictionary<string, string> p_rsoccontacla) =>
        Ejecuta("""
            insert into ggclicont (empgrupo_cod, ggclipr_cod, contactip_cod, nombre, sf_ggclicontdef, telefonos, telefax, email, comentario, telefmovil, rsocdir_cod, rsoccontacla)
            values (@p_empgrupo_cod, @p_ggclipr_cod, @p_contactip_cod, @p_nombre, @p_sf_cod, @p_telefonos, @p_telefax, @p_e_mail, @p_comentario, @p_telefmovil, @p_rsocdir_cod, @v_clasi::jsonb)
            """, new { p_empgrupo_cod, p_ggclipr_cod, p_contactip_cod, p_nombre, p_sf_cod, p_telefonos, p_telefax, p_e_mail, p_comentario, p_telefmovil, p_rsocdir_cod, v_clasi = Json(p_rsoccontacla) });

    /// <summary>
    /// No clipr test here: the row is found by group, code, type and name. No match raises
    /// NoExisteException, and an empty patch returns before any query.
    /// </summary>
    public void ActualizaContacto(string p_empgrupo_cod, string p_emp_cod, int p_ggclipr_cod, string p_contactip_cod, string p_nombre, JsonPatchOperacion[] p_peticion) =>
        Actualiza("ggclicont", CamposContacto, p_peticion, ClaveContacto, new { p_empgrupo_cod, p_ggclipr_cod, p_contactip_cod, p_nombre });

    /// <summary>
    /// Deleting a contact that does not exist raises nothing, unlike EliminaDireccion; p_emp_cod
    /// takes no part.
    /// </summary>
    public void EliminaContacto(string p_empgrupo_cod, int p_ggclipr_cod, string p_contactip_cod, string p_nombre, string p_emp_cod) =>
        Ejecuta($"delete from ggclicont where {ClaveContacto}", new { p_empgrupo_cod, p_ggclipr_cod, p_contactip_cod, p_nombre });

    protected T DameContacto<T>(string p_empgrupo_cod, int p_ggclipr_cod, string p_contactip_cod, string p_nombre) =>
        Dame<T>($"select * from ggclicont where {ClaveContacto}", new { p_empgrupo_cod, p_ggclipr_cod, p_contactip_cod, p_nombre }).FirstOrDefault();

    /// <summary>
    /// A code that is not of this clipr gives an empty list; the default order is contact type,
    /// then name.
    /// </summary>
    protected T[] DameContactos<T>(string p_empgrupo_cod, int p_ggclipr_cod, Condicion p_filtros, Ordenacion p_orden, int? p_pagina, int? p_elementos) =>
        Lista<T>("select * from ggclicont", $"{Clave} and exists ({DelClipr})", new { p_empgrupo_cod, p_ggclipr_cod, p_clipr }, CamposContacto, p_filtros, p_orden, "contactip_cod, nombre", p_pagina, p_elementos);

    // Direcciones: p_tipo es el código guardado del tipo. Las firmas son también las mismas en los dos contratos.
    public string CreaDireccion(string p_empgrupo_cod, string p_emp_cod, int p_ggclipr_cod, string p_tipo, string p_rscodir_nom, string p_dir, string p_cod_postal, string p_iso_cod, string p_provi_cod, string p_poblac_cod, string p_poblac_nom, string p_telefonos, string p_telefax, string p_e_mail, string p_ggmenvio_cod) =>
        Valor<string>(Direcciones.Crea, new Direcciones.Nueva(Valor<string>($"select rsocial_cod from ggclipr where {Clave}", new { p_empgrupo_cod, p_ggclipr_cod }),
            null, p_rscodir_nom, p_dir, p_cod_postal, p_iso_cod, p_provi_cod, p_poblac_cod, p_poblac_nom, p_telefonos, p_telefax, p_e_mail, p_ggmenvio_cod, p_empgrupo_cod, p_ggclipr_cod, p_tipo));

    /// <summary>
    /// Patch fields are checked against Direcciones.Campos, which has no tipo, so a patch cannot
    /// move an address to another type.
    /// </summary>
    public void ActualizaDireccion(string p_empgrupo_cod, string p_emp_cod, int p_ggclipr_cod, string p_tipo, JsonPatchOperacion[] p_peticion) =>
        Actualiza("rsocdir", Direcciones.Campos, p_peticion, ClaveDireccion, new { p_empgrupo_cod, p_ggclipr_cod, p_tipo });

    /// <summary>Borra las direcciones del tipo; NoExisteException si no hay ninguna.</summary>
    public void EliminaDireccion(string p_empgrupo_cod, string p_emp_cod, int p_ggclipr_cod, string p_tipo)
    {
        // p_tipo is compared as stored text, so a code outside the constructor's map deletes
        // nothing and throws.
        if (Ejecuta($"delete from rsocdir where {ClaveDireccion}", new { p_empgrupo_cod, p_ggclipr_cod, p_tipo }) == 0)
            throw new NoExisteException();
    }

    /// <summary>La dirección del tipo, o null si no la hay.</summary>
    protected T DameDireccion<T>(string p_empgrupo_cod, int p_ggclipr_cod, Enum p_tipo) =>
        Dame<T>($"{SelectDireccion} where {ClaveDireccion} order by rsocdir_cod",
            new { p_empgrupo_cod, p_ggclipr_cod, p_tipo = p_tipos.First(t => t.Value.Equals(p_tipo)).Key, v_codigos = codigos, v_nombres = nombres }).FirstOrDefault();

    /// <summary>
    /// SelectDireccion needs v_codigos and v_nombres to return the type as a member name. Filters
    /// use Direcciones.Campos, so tipo cannot be filtered or ordered on, and the default order is
    /// rsocdir_cod.
    /// </summary>
    protected T[] DameDirecciones<T>(string p_empgrupo_cod, int p_ggclipr_cod, Condicion p_filtros, Ordenacion p_orden, int? p_pagina, int? p_elementos) =>
        Lista<T>(SelectDireccion, $"{Clave} and exists ({DelClipr})", new { p_empgrupo_cod, p_ggclipr_cod, p_clipr, v_codigos = codigos, v_nombres = nombres }, Direcciones.Campos, p_filtros, p_orden, "rsocdir_cod", p_pagina, p_elementos);
}
