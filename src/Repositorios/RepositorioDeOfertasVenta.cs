/*
 * Keeps sales offers in three tables: one ggofe row per revision, its chapters in ggofecap keyed
 * by orden, and their lines in ggofelin keyed by chapter and n_lin. Every query finds its rows
 * through the nested key strings DeOferta, DeRevision, DeCapitulo and DeLinea, filled from
 * anonymous objects whose property names match the @ parameters. After a line is inserted or
 * patched, Importes recomputes that line's amounts. After any line change, Totaliza writes the sum
 * of the revision's line nets into ggofe, so those two calls must come last and in that order.
 * Offer reads go through the Ofertas query, which marks the latest revision of each offer.
 */
using Dalrazo.Bd.Servicios;
using Dalrazo.CasosDeUso.Excepciones;
using Dalrazo.Filtros;
using Dalrazo.Jsons.Modelos;
using Dalrazo.Salesforce.Api.Repositorios.Abstracciones;
using static Dalrazo.Salesforce.Api.Repositorios.Abstracciones.IRepositorioDeOfertasVenta;

namespace Dalrazo.Salesforce.Api.Repositorios;

/// <summary>Ofertas de venta: una fila de ggofe por revisión, sus capítulos (ggofecap) y sus líneas (ggofelin).</summary>
public class RepositorioDeOfertasVenta(UnidadDeTrabajo p_unidadDeTrabajo) : Repositorio(p_unidadDeTrabajo), IRepositorioDeOfertasVenta
{
    /// <summary>
    /// Each key string adds one column to the previous one, so a parameter object built for a finer
    /// level still carries every parameter of the coarser levels; Totaliza relies on this when it
    /// is given a chapter or line object.
    /// </summary>
    private const string DeOferta = "empgrupo_cod = @p_empgrupo_cod and emp_cod = @p_emp_cod and ggofetip_cod = @p_ggofetip_cod and n_ofe = @p_n_ofe";
    private const string DeRevision = DeOferta + " and n_revision = @p_n_revision";
    /// <summary>
    /// The chapter number is matched against the orden column, which CreaOferta fills with 1-based
    /// chapter positions.
    /// </summary>
    private const string DeCapitulo = DeRevision + " and orden = @p_capitulo";
    private const string DeLinea = DeCapitulo + " and n_lin = @p_n_lin";
    /// <summary>
    /// The inner select computes ultima as true when a row's n_revision equals the highest revision
    /// of the same offer. Callers append their where clause outside the subquery, so that maximum
    /// is always taken over all revisions, not only over the filtered ones. The left join adds
    /// sf_ggclipr, which is null when no ggclipr row matches. The offer's ggofeclasi and ggofeobs
    /// are also exposed under the names ggcliclasi and ggcliprobs.
    /// </summary>
    private const string Ofertas = "select * from (select o.*, c.sf_ggclipr, o.ggofeclasi ggcliclasi, o.ggofeobs ggcliprobs, o.n_revision = max(o.n_revision) over (partition by o.empgrupo_cod, o.emp_cod, o.ggofetip_cod, o.n_ofe) ultima from ggofe o left join ggclipr c on c.empgrupo_cod = o.empgrupo_cod and c.ggclipr_cod = o.ggclipr_cod) o";
    /// <summary>
    /// Field names passed to Lista for offer and revision listings.
    /// </summary>
    private static readonly string[] CamposOferta = ["ggofetip_cod", "n_ofe", "f_ofe", "atte", "i_linext", "i_ofeext", "monedas_cod", "ggestado_cod", "n_revision", "f_caducidad", "sf_quote", "sf_ggclipr"];
    /// <summary>
    /// Field names passed to Actualiza by ActualizaOferta; the totals i_linext and i_ofeext are not
    /// among them.
    /// </summary>
    private static readonly string[] CamposRevision = ["f_ofe", "atte", "f_caducidad", "ggestado_cod", "su_ref_ofe", "ggestcampa_cod", "monedas_cod", "ggofeclasi", "ggofeobs"];
    private static readonly string[] CamposLinea = ["n_lin", "descrip", "c_uni1", "pr_precio", "pj_dtomed", "i_netoext", "i_brutoemp", "gaart_cod", "sf_ggofelin"];
    /// <summary>
    /// The patchable line fields leave out i_brutoemp and i_netoext, because ActualizaLinea
    /// recomputes both right after the patch.
    /// </summary>
    private static readonly string[] CamposLineaActualiza = ["sf_ggofelin", "gaart_cod", "descrip", "gaalmnom_cod", "c_uni1", "pr_precio", "pj_dtomed", "obser", "f_entrprev", "ggofelcla", "ggofelobs"];

    /// <summary>
    /// Checks only that some revision of the offer exists, whatever its number.
    /// </summary>
    public VerificacionOferta VerificaOferta(string p_empgrupo_cod, string p_emp_cod, string p_ggofetip_cod, int p_n_ofe, Permite p_permite) =>
        Existe($"select 1 from ggofe where {DeOferta}", new { p_empgrupo_cod, p_emp_cod, p_ggofetip_cod, p_n_ofe }) ? VerificacionOferta.Ok : VerificacionOferta.NoExiste;

    public VerificacionOferta VerificaRevision(string p_empgrupo_cod, string p_emp_cod, string p_ggofetip_cod, int p_n_ofe, int p_n_revision, Permite p_permite) =>
        Existe($"select 1 from ggofe where {DeRevision}", new { p_empgrupo_cod, p_emp_cod, p_ggofetip_cod, p_n_ofe, p_n_revision }) ? VerificacionOferta.Ok : VerificacionOferta.NoExiste;

    /// <summary>
    /// First requires the revision to exist, then looks for any higher one. For example, with
    /// revisions 1 to 3: asking for 4 gives NoExiste, 2 gives NoEsUltimaRevision, and 3 gives Ok.
    /// </summary>
    public VerificacionOferta VerificaUltimaRevision(string p_empgrupo_cod, string p_emp_cod, string p_ggofetip_cod, int p_n_ofe, int p_n_revision, Permite p_permite = Permite.ActualizaRevision) =>
        VerificaRevision(p_empgrupo_cod, p_emp_cod, p_ggofetip_cod, p_n_ofe, p_n_revision, p_permite) != VerificacionOferta.Ok ? VerificacionOferta.NoExiste
        : Existe($"select 1 from ggofe where {DeOferta} and n_revision > @p_n_revision", new { p_empgrupo_cod, p_emp_cod, p_ggofetip_cod, p_n_ofe, p_n_revision }) ? VerificacionOferta.NoEsUltimaRevision
        : VerificacionOferta.Ok;

    public OfertaCreada CreaOferta(string p_empgrupo_cod, string p_emp_cod, string p_sf_quote, string p_sf_oportunidad, string p_ggofetip_cod, int p_ggclipr_cod, DateTime p_f_ofe, string p_ggestado_cod, string p_su_ref_ofe, string p_ggestcampa_cod, string p_monedas_cod, string? p_rscodir_env, string? p_rsocdir_fac, NuevoCapitulo[] p_capitulos, IDictionary<string, string>? p_ggofeclasi, IDictionary<string, string>? p_ggofeobs)
    {
        // The next offer number is the highest one within the same group, company and offer type
        // plus one, so the first offer of a type gets 1 because of coalesce.
        int v_n_ofe = Valor<int>("select coalesce(max(n_ofe), 0) + 1 from ggofe where empgrupo_cod = @p_empgrupo_cod and emp_cod = @p_emp_cod and ggofetip_cod = @p_ggofetip_cod", new { p_empgrupo_cod, p_emp_cod, p_ggofetip_cod });
        var v_revision = new { p_empgrupo_cod, p_emp_cod, p_ggofetip_cod, p_n_ofe = v_n_ofe, p_n_revision = 1 };
        // A new offer always starts at revision 1; both dictionaries are serialized by Json and
        // cast to jsonb in SQL.
        Ejecuta("""
            insert into ggofe (empgrupo_cod, emp_cod, ggofetip_cod, n_ofe, n_revision, sf_quote, sf_oportunidad, ggclipr_cod, f_ofe, ggestado_cod, su_ref_ofe, ggestcampa_cod, monedas_cod, rscodir_env, rsocdir_fac, ggofeclasi, ggofeobs)
            values (@p_empgrupo_cod, @p_emp_cod, @p_ggofetip_cod, @v_n_ofe, 1, @p_sf_quote, @p_sf_oportunidad, @p_ggclipr_cod, @p_f_ofe, @p_ggestado_cod, @p_su_ref_ofe, @p_ggestcampa_cod, @p_monedas_cod, @p_rscodir_env, @p_rsocdir_fac, @v_clasi::jsonb, @v_obs::jsonb)
            """, new { p_empgrupo_cod, p_emp_cod, p_ggofetip_cod, v_n_ofe, p_sf_quote, p_sf_oportunidad, p_ggclipr_cod, p_f_ofe, p_ggestado_cod, p_su_ref_ofe, p_ggestcampa_cod, p_monedas_cod, p_rscodir_env, p_rsocdir_fac, v_clasi = Json(p_ggofeclasi), v_obs = Json(p_ggofeobs) });
        // A null chapter array is treated as empty. ToArray forces the lazy Select to run here, so
        // every chapter and line is inserted before Totaliza sums them.
        CapituloCreado[] v_capitulos = (p_capitulos ?? []).Select((c, i) =>
        {
            Ejecuta($"insert into ggofecap (empgrupo_cod, emp_cod, ggofetip_cod, n_ofe, n_revision, orden, descrip) values (@p_empgrupo_cod, @p_emp_cod, @p_ggofetip_cod, @p_n_ofe, @p_n_revision, @v_orden, @v_descrip)", new { p_empgrupo_cod, p_emp_cod, p_ggofetip_cod, p_n_ofe = v_n_ofe, p_n_revision = 1, v_orden = i + 1, v_descrip = c.Descrip });
            // Lines are numbered 1, 2, … by their position within each chapter, and the inner
            // ToArray runs their inserts immediately.
            return new CapituloCreado(i + 1, c.Descrip, (c.Lineas ?? []).Select((l, j) => InsertaLinea(p_empgrupo_cod, p_emp_cod, p_ggofetip_cod, v_n_ofe, 1, i + 1, j + 1, l)).ToArray());
        }).ToArray();
        // The total returned is the sum of the nets of every line just inserted, and 0 when there
        // are none.
        return new OfertaCreada(p_ggofetip_cod, v_n_ofe, 1, Totaliza(v_revision), v_capitulos);
    }

    /// <summary>
    /// Filtering on ultima returns the latest revision; when the offer does not exist,
    /// FirstOrDefault yields the default instead of throwing.
    /// </summary>
    public Oferta DameOferta(string p_empgrupo_cod, string p_emp_cod, string p_ggofetip_cod, int p_n_ofe) =>
        Dame<Oferta>($"{Ofertas} where {DeOferta} and ultima", new { p_empgrupo_cod, p_emp_cod, p_ggofetip_cod, p_n_ofe }).FirstOrDefault();

    /// <summary>
    /// Lists only the latest revision of each offer, passing "ggofetip_cod, n_ofe" as the ordering
    /// argument alongside p_orden.
    /// </summary>
    public IEnumerable<Oferta> DameOfertas(string p_empgrupo_cod, string p_emp_cod, Condicion p_filtros, Ordenacion p_orden, int? p_pagina, int? p_elementos) =>
        Lista<Oferta>(Ofertas, "empgrupo_cod = @p_empgrupo_cod and emp_cod = @p_emp_cod and ultima", new { p_empgrupo_cod, p_emp_cod }, CamposOferta, p_filtros, p_orden, "ggofetip_cod, n_ofe", p_pagina, p_elementos);

    public Oferta DameRevision(string p_empgrupo_cod, string p_emp_cod, string p_ggofetip_cod, int p_n_ofe, int p_n_revision) =>
        Dame<Oferta>($"{Ofertas} where {DeRevision}", new { p_empgrupo_cod, p_emp_cod, p_ggofetip_cod, p_n_ofe, p_n_revision }).FirstOrDefault();

    /// <summary>
    /// Lists every revision of one offer, because this call has no ultima condition.
    /// </summary>
    public IEnumerable<Oferta> DameRevisiones(string p_empgrupo_cod, string p_emp_cod, string p_ggofetip_cod, int p_n_ofe, Condicion p_filtros, Ordenacion p_orden, int? p_pagina, int? p_elementos) =>
        Lista<Oferta>(Ofertas, DeOferta, new { p_empgrupo_cod, p_emp_cod, p_ggofetip_cod, p_n_ofe }, CamposOferta, p_filtros, p_orden, "n_revision", p_pagina, p_elementos);

    /// <summary>
    /// Patches one revision row; the totals are left as they are.
    /// </summary>
    public void ActualizaOferta(string p_empgrupo_cod, string p_emp_cod, string p_ggofetip_cod, int p_n_ofe, int p_n_revision, JsonPatchOperacion[] p_peticion) =>
        Actualiza("ggofe", CamposRevision, p_peticion, DeRevision, new { p_empgrupo_cod, p_emp_cod, p_ggofetip_cod, p_n_ofe, p_n_revision });

    /// <summary>p_tipo "env" o "fac"; la petición lleva el código de la dirección en /rsocdir_cod.</summary>
    public void ActualizaDireccion(string p_empgrupo_cod, string p_emp_cod, string p_ggofetip_cod, int p_n_ofe, int p_n_revision, string p_tipo, JsonPatchOperacion[] p_peticion)
    {
        // Any type other than "env" or "fac" throws before anything is written.
        string v_columna = p_tipo switch { "env" => "rscodir_env", "fac" => "rsocdir_fac", _ => throw new ParametrosIncorrectosException($"Tipo de dirección desconocido: {p_tipo}.") };
        // Each operation's path, with its leading slash removed, is passed to Columna with
        // rsocdir_cod as the only name.
        foreach (JsonPatchOperacion v_operacion in p_peticion ?? []) Columna(v_operacion.Path.TrimStart('/'), ["rsocdir_cod"]);
        // Each operation is rebuilt with the real column as its path, keeping its Op and Value, so
        // the address code lands in rscodir_env or rsocdir_fac.
        Actualiza("ggofe", [v_columna], p_peticion?.Select(o => new JsonPatchOperacion { Op = o.Op, Path = v_columna, Value = o.Value }).ToArray(), DeRevision, new { p_empgrupo_cod, p_emp_cod, p_ggofetip_cod, p_n_ofe, p_n_revision });
    }

    /// <summary>
    /// Deletes the ggofe row of one revision only; other revisions of the same offer stay.
    /// </summary>
    public void BorrarOferta(string p_empgrupo_cod, string p_emp_cod, string p_ggofetip_cod, int p_n_ofe, int p_n_revision) =>
        Ejecuta($"delete from ggofe where {DeRevision}", new { p_empgrupo_cod, p_emp_cod, p_ggofetip_cod, p_n_ofe, p_n_revision });

    public LineaCreada CreaLinea(string p_empgrupo_cod, string p_emp_cod, string p_ggofetip_cod, int p_n_ofe, int p_n_revision, int p_capitulo, string p_sf_ggofelin, string p_gaart_cod, string p_descrip, string? p_gaalmnom_cod, decimal p_c_uni1, decimal? p_pr_precio, decimal? p_pj_dtomed, string? p_obser, DateTime? p_f_entrprev, IDictionary<string, string>? p_ggofelcla, IDictionary<string, string>? p_ggofelobs)
    {
        var v_capitulo = new { p_empgrupo_cod, p_emp_cod, p_ggofetip_cod, p_n_ofe, p_n_revision, p_capitulo };
        int v_n_lin = Valor<int?>($"select (select coalesce(max(n_lin), 0) + 1 from ggofelin where {DeCapitulo}) from ggofecap where {DeCapitulo}", v_capitulo) ?? throw new NoExisteException();
        LineaCreada v_linea = InsertaLinea(p_empgrupo_cod, p_emp_cod, p_ggofetip_cod, p_n_ofe, p_n_revision, p_capitulo, v_n_lin,
            new NuevaLinea(p_sf_ggofelin, p_gaart_cod, p_descrip, p_gaalmnom_cod, p_c_uni1, p_pr_precio, p_pj_dtomed, null, p_obser, p_f_entrprev, p_ggofelcla, p_ggofelobs));
        // Refreshes the revision total after the line has been inserted.
        Totaliza(v_capitulo);
        return v_linea;
    }

    /// <summary>
    /// A missing line raises NoExisteException here, unlike DameOferta.
    /// </summary>
    public Linea DameLinea(string p_empgrupo_cod, string p_emp_cod, string p_ggofetip_cod, int p_n_ofe, int p_n_revision, int p_capitulo, int p_n_lin) =>
        Dame<Linea>($"select * from ggofelin where {DeLinea}", new { p_empgrupo_cod, p_emp_cod, p_ggofetip_cod, p_n_ofe, p_n_revision, p_capitulo, p_n_lin }).FirstOrDefault() ?? throw new NoExisteException();

    /// <summary>
    /// Lists the lines of one chapter, passing "n_lin" as the ordering argument.
    /// </summary>
    public IEnumerable<Linea> DameLineas(string p_empgrupo_cod, string p_emp_cod, string p_ggofetip_cod, int p_n_ofe, int p_n_revision, int p_capitulo, Condicion p_filtros, Ordenacion p_orden, int? p_pagina, int? p_elementos) =>
        Lista<Linea>("select * from ggofelin", DeCapitulo, new { p_empgrupo_cod, p_emp_cod, p_ggofetip_cod, p_n_ofe, p_n_revision, p_capitulo }, CamposLinea, p_filtros, p_orden, "n_lin", p_pagina, p_elementos);

    public void ActualizaLinea(string p_empgrupo_cod, string p_emp_cod, string p_ggofetip_cod, int p_n_ofe, int p_n_revision, int p_capitulo, int p_n_lin, JsonPatchOperacion[] p_peticion)
    {
        var v_linea = new { p_empgrupo_cod, p_emp_cod, p_ggofetip_cod, p_n_ofe, p_n_revision, p_capitulo, p_n_lin };
        // The patch runs first so that Importes reads the new units, price and discount.
        Actualiza("ggofelin", CamposLineaActualiza, p_peticion, DeLinea, v_linea);
        // false makes Importes recompute the net from units, price and discount; it throws
        // NoExisteException when the line does not exist.
        Importes(v_linea, false);
        Totaliza(v_linea);
    }

    public void EliminarLinea(string p_empgrupo_cod, string p_emp_cod, string p_ggofetip_cod, int p_n_ofe, int p_n_revision, int p_capitulo, int p_n_lin)
    {
        var v_linea = new { p_empgrupo_cod, p_emp_cod, p_ggofetip_cod, p_n_ofe, p_n_revision, p_capitulo, p_n_lin };
        // Ejecuta returns the affected row count, so deleting a line that is not there raises
        // NoExisteException and skips Totaliza.
        if (Ejecuta($"delete from ggofelin where {DeLinea}", v_linea) == 0) throw new NoExisteException();
        Totaliza(v_linea);
    }

    private LineaCreada InsertaLinea(string p_empgrupo_cod, string p_emp_cod, string p_ggofetip_cod, int p_n_ofe, int p_n_revision, int p_capitulo, int p_n_lin, NuevaLinea p_linea)
    {
        var v_linea = new { p_empgrupo_cod, p_emp_cod, p_ggofetip_cod, p_n_ofe, p_n_revision, p_capitulo, p_n_lin };
        // p_capitulo is stored in orden. The @ names with capitals take their values from the
        // NuevaLinea properties of the same names copied into the parameter object.
        Ejecuta("""
            insert into ggofelin (empgrupo_cod, emp_cod, ggofetip_cod, n_ofe, n_revision, orden, n_lin, sf_ggofelin, gaart_cod, descrip, gaalmnom_cod, c_uni1, pr_precio, pj_dtomed, i_netoext, obser, f_entrprev, ggofelcla, ggofelobs)
            values (@p_empgrupo_cod, @p_emp_cod, @p_ggofetip_cod, @p_n_ofe, @p_n_revision, @p_capitulo, @p_n_lin, @Sf_ggofelin, @Gaart_cod, @Descrip, @Gaalmnom_cod, @C_uni1, @Pr_precio, @Pj_dtomed, @I_netoext, @Obser, @F_entrprev, @v_cla::jsonb, @v_obs::jsonb)
            """, new { p_empgrupo_cod, p_emp_cod, p_ggofetip_cod, p_n_ofe, p_n_revision, p_capitulo, p_n_lin, p_linea.Sf_ggofelin, p_linea.Gaart_cod, p_linea.Descrip, p_linea.Gaalmnom_cod, p_linea.C_uni1, p_linea.Pr_precio, p_linea.Pj_dtomed, p_linea.I_netoext, p_linea.Obser, p_linea.F_entrprev, v_cla = Json(p_linea.Ggofelcla), v_obs = Json(p_linea.Ggofelobs) });
        // A net already present on the input line is kept, and only the gross is computed.
        // Otherwise, with c_uni1 3, pr_precio 10 and pj_dtomed 15, Importes gives a gross of 30
        // and a net of round(3·10·85/100, 2) = 25.50; a null price or discount counts as 0.
        return new LineaCreada(p_n_lin, p_linea.Gaart_cod, p_linea.C_uni1, p_linea.Pr_precio, p_linea.Pj_dtomed, Importes(v_linea, p_linea.I_netoext != null));
    }

    /// <summary>Calcula el bruto y el neto de la línea (o conserva el neto dado) y devuelve el neto; NoExisteException si no hay línea.</summary>
    private decimal Importes(object p_linea, bool p_conservaNeto) =>
        Valor<decimal?>($"update ggofelin set i_brutoemp = c_uni1 * coalesce(pr_precio, 0), i_netoext = {(p_conservaNeto ? "i_netoext" : "round(c_uni1 * coalesce(pr_precio, 0) * (100 - coalesce(pj_dtomed, 0)) / 100, 2)")} where {DeLinea} returning i_netoext", p_linea)
            ?? throw new NoExisteException();

    /// <summary>Pone en la revisión la suma de los netos de sus líneas y la devuelve.</summary>
    private decimal Totaliza(object p_revision) =>
        Valor<decimal>($"update ggofe set i_linext = s.total, i_ofeext = s.total from (select coalesce(sum(i_netoext), 0) total from ggofelin where {DeRevision}) s where {DeRevision} returning i_ofeext", p_revision);
}
