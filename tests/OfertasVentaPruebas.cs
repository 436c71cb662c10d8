/*
 * Runs the sales-offer use cases against the shared test database. Each test builds a fresh offer
 * with Crea, whose fixed chapters and lines give known amounts, then checks numbering, totals and
 * revisions through other use cases or raw SQL. Revisions past the first exist only through
 * Revision2's SQL copy, and the update and delete cases must then refuse any revision but the
 * last.
 */
using Dalrazo.CasosDeUso.Excepciones;
using Dalrazo.Filtros;
using Dalrazo.Jsons.Modelos;
using Dalrazo.Salesforce.Api.CasosDeUso.Abstracciones.OfertasVenta;
using static Dalrazo.Salesforce.Api.CasosDeUso.Abstracciones.OfertasVenta.IOfertasVentaActualizaDireccion;
using Linea = Dalrazo.Salesforce.Api.CasosDeUso.Abstracciones.OfertasVenta.IOfertasVentaCrea.Capitulo.Linea;

namespace Pruebas;

/// <summary>
/// Offer types NUM, LIS and ERR are each used by a single test, so their numbering starts at 1 in
/// the fresh database.
/// </summary>
[Collection("Bd")]
public class OfertasVentaPruebas(BaseDeDatos p_bd)
{
    /// <summary>Una oferta de un cliente nuevo: capítulo 1 con netos 18 y 15 (dado), capítulo 2 con 0 (sin precio) y 8.5; total 41.5.</summary>
    private IOfertasVentaCrea.Oferta Crea(string p_tipo = "OV", string? p_quote = null, string p_emp = "E1", int? p_cliente = null) =>
        p_bd.Caso<IOfertasVentaCrea>().Ejecuta("G1", p_emp, p_quote ?? Guid.NewGuid().ToString(), Guid.NewGuid().ToString(), p_tipo, p_cliente ?? Cliente(), null, null,
            new DateTime(2025, 3, 1), "PEN", "ref", "CAMP", "EUR",
            [new("Uno", [L("A", 2, 10, 10), L("B", 3, 5.5m, null, 15)]), new("Dos", [L("C", 1, null, null), L("D", 4, 2.125m, 0)])],
            new Dictionary<string, string> { ["zona"] = "norte" }, null);

    /// <summary>
    /// Arguments in order: Salesforce code, article, description, a null, units, price, discount,
    /// net, then classification c set to the article code.
    /// </summary>
    private static Linea L(string p_art, decimal p_uni, decimal? p_precio, decimal? p_dto, decimal? p_neto = null) =>
        new("sf" + p_art, p_art, "Artículo " + p_art, null, p_uni, p_precio, p_dto, p_neto, null, null, new Dictionary<string, string> { ["c"] = p_art }, null);

    /// <summary>
    /// Each offer gets a new client.
    /// </summary>
    private int Cliente() => ClientesPruebas.CreaCliente(p_bd);

    /// <summary>Copia la revisión 1 (cabecera, capítulos y líneas) como revisión 2.</summary>
    private void Revision2(IOfertasVentaCrea.Oferta p_oferta)
    {
        // to_jsonb turns each revision-1 row into JSON, || overwrites its n_revision with 2, and
        // jsonb_populate_record rebuilds a row of the table's type, expanded by .* into an insert
        // of every column; doubled braces are literal braces in the interpolated string.
        foreach (string t in new[] { "ggofe", "ggofecap", "ggofelin" })
            p_bd.Sql($"insert into {t} select (jsonb_populate_record(null::{t}, to_jsonb(x) || '{{\"n_revision\": 2}}')).* from {t} x where ggofetip_cod = '{p_oferta.Ggofetip_cod}' and n_ofe = {p_oferta.N_ofe} and n_revision = 1");
    }

    /// <summary>
    /// Passes no revision, so it reads whichever is last.
    /// </summary>
    private IOfertasVentaDameFicha.OfertasVentaDameFichaRespuestaOkOferta Ficha(IOfertasVentaCrea.Oferta o) => p_bd.Caso<IOfertasVentaDameFicha>().Ejecuta("G1", "E1", o.Ggofetip_cod, o.N_ofe);

    /// <summary>
    /// Revision 1 and the given chapter, with no filter, order or paging.
    /// </summary>
    private IOfertasVentaDameLineas.OfertasVentaDameLineasRespuestaOkLinea[] Lineas(IOfertasVentaCrea.Oferta o, int p_capitulo) =>
        p_bd.Caso<IOfertasVentaDameLineas>().Ejecuta("G1", "E1", o.Ggofetip_cod, o.N_ofe, 1, p_capitulo, null, null, null, null);

    private static JsonPatchOperacion[] Patch(string p_path, object? p_valor, string p_op = "replace") => [new() { Op = p_op, Path = p_path, Value = p_valor }];

    [Fact]
    public void OfertasVentaCrea_NumeraCapitulosYLineasYTotaliza()
    {
        // Numbers are per offer type: the first NUM offer is 1 and the second 2, each at revision
        // 1.
        IOfertasVentaCrea.Oferta v_oferta = Crea("NUM"), v_segunda = Crea("NUM");

        Assert.Equal((1, 2, 1), (v_oferta.N_ofe, v_segunda.N_ofe, v_oferta.N_revision));
        // A: 2 × 10 = 20 less 10 % = 18; B: net given as 15; C has no price, so 0; D: 4 × 2.125 =
        // 8.5 with no discount.
        Assert.Equal(41.5m, v_oferta.I_ofeext);
        Assert.Equal([(1, "Uno"), (2, "Dos")], v_oferta.Capitulos.Select(c => (c.Orden, c.Descrip)));
        // Line numbers restart at 1 in each chapter.
        Assert.Equal([(1, 18m), (2, 15m), (1, 0m), (2, 8.5m)], v_oferta.Capitulos.SelectMany(c => c.Lineas.Select(l => (l.N_lin, l.I_netoext))));
        // Gross is units × price even when the net is given: 3 × 5.5 = 16.5 for line B, whose net
        // stays 15; orden here is the chapter.
        Assert.Equal(16.5m, p_bd.Valor("select i_brutoemp from ggofelin where ggofetip_cod = 'NUM' and n_ofe = 1 and orden = 1 and n_lin = 2"));
    }

    [Fact]
    public void OfertasVentaDameFicha_DaLaUltimaRevisionConSusImportes()
    {
        IOfertasVentaCrea.Oferta v_oferta = Crea();
        var v_ficha = Ficha(v_oferta);
        // The lines' total and the offer total both read 41.5.
        Assert.Equal((1, 41.5m, 41.5m, "EUR", "PEN", new DateTime(2025, 3, 1)), (v_ficha.N_revision, v_ficha.I_linext, v_ficha.I_ofeext, v_ficha.Monedas_cod, v_ficha.Ggestado_cod, v_ficha.F_ofe));
        // The classification passed to Crea comes back as Ggcliclasi.
        Assert.Equal("norte", v_ficha.Ggcliclasi!["zona"]);
        Assert.NotNull(v_ficha.Sf_ggclipr);

        Revision2(v_oferta);
        // Once the copy exists, the ficha reports revision 2.
        Assert.Equal(2, Ficha(v_oferta).N_revision);
    }

    [Fact]
    public void OfertasVentaDameLista_DaLaUltimaRevisionDeCadaOfertaFiltradaOrdenadaYPaginada()
    {
        IOfertasVentaCrea.Oferta v_primera = Crea("LIS");
        Crea("LIS");
        Revision2(v_primera);
        Condicion v_filtro = new() { Campo = "ggofetip_cod", Operador = Operador.Igual, Valor = "LIS" };
        Ordenacion v_orden = new() { Campos = [new() { Campo = "n_ofe", Direccion = Direccion.Descendente }] };
        IOfertasVentaDameLista v_lista = p_bd.Caso<IOfertasVentaDameLista>();

        // One row per offer, with its last revision: n_ofe descending gives (2, 1) then (1, 2).
        Assert.Equal([(2, 1), (1, 2)], v_lista.Ejecuta("G1", "E1", v_filtro, v_orden, null, null).Select(o => (o.N_ofe, o.N_revision)));
        // Page 2 of size 1 leaves offer 1.
        Assert.Equal([1], v_lista.Ejecuta("G1", "E1", v_filtro, v_orden, 2, 1).Select(o => o.N_ofe));
        Assert.Throws<ParametrosIncorrectosException>(() => v_lista.Ejecuta("G1", "E1", new() { Campo = "su_clave", Operador = Operador.Igual, Valor = "x" }, null, null, null));
    }

    [Fact]
    public void OfertasVentaDameRevision_DaEsaRevision()
    {
        IOfertasVentaCrea.Oferta v_oferta = Crea();
        Revision2(v_oferta);
        var v_revision = p_bd.Caso<IOfertasVentaDameRevision>().Ejecuta("G1", "E1", v_oferta.Ggofetip_cod, v_oferta.N_ofe, 1);
        // An older revision can still be read by its number.
        Assert.Equal((1, 41.5m), (v_revision.N_revision, v_revision.I_ofeext));
    }

    [Fact]
    public void OfertasVentaDameRevisiones_DaTodasEnOrden()
    {
        IOfertasVentaCrea.Oferta v_oferta = Crea();
        Revision2(v_oferta);
        // Revisions come back in ascending number.
        Assert.Equal([1, 2], p_bd.Caso<IOfertasVentaDameRevisiones>().Ejecuta("G1", "E1", v_oferta.Ggofetip_cod, v_oferta.N_ofe, null, null, null, null).Select(r => r.N_revision));
    }

    [Fact]
    public void OfertasVentaActualizaRevision_CambiaSusColumnas()
    {
        IOfertasVentaCrea.Oferta v_oferta = Crea();
        // The date goes in as ISO text; removing /ggofeclasi clears the classification that the
        // read reports as Ggcliclasi.
        p_bd.Caso<IOfertasVentaActualizaRevision>().Ejecuta("G1", "E1", v_oferta.Ggofetip_cod, v_oferta.N_ofe, 1,
            [.. Patch("/atte", "Sra. Ruiz"), .. Patch("/F_caducidad", "2025-06-30T00:00:00"), .. Patch("/ggofeclasi", null, "remove")]);

        var v_revision = p_bd.Caso<IOfertasVentaDameRevision>().Ejecuta("G1", "E1", v_oferta.Ggofetip_cod, v_oferta.N_ofe, 1);
        Assert.Equal(("Sra. Ruiz", new DateTime(2025, 6, 30)), (v_revision.Atte, v_revision.F_caducidad));
        Assert.Null(v_revision.Ggcliclasi);
        // i_ofeext, the offer total, cannot be patched.
        Assert.Throws<ParametrosIncorrectosException>(() => p_bd.Caso<IOfertasVentaActualizaRevision>().Ejecuta("G1", "E1", v_oferta.Ggofetip_cod, v_oferta.N_ofe, 1, Patch("/i_ofeext", 1)));
    }

    [Fact]
    public void OfertasVentaActualizaDireccion_PoneLaDireccionDeSuTipo()
    {
        IOfertasVentaCrea.Oferta v_oferta = Crea();
        IOfertasVentaActualizaDireccion v_caso = p_bd.Caso<IOfertasVentaActualizaDireccion>();
        // Envio writes the shipping address code and Facturacion the invoicing one; the query
        // below reads both columns, rscodir_env and rsocdir_fac.
        v_caso.Ejecuta("G1", "E1", v_oferta.Ggofetip_cod, v_oferta.N_ofe, 1, OfertasVentaActualizaDirecciontipoParametro.Envio, Patch("/rsocdir_cod", "ENV1"));
        v_caso.Ejecuta("G1", "E1", v_oferta.Ggofetip_cod, v_oferta.N_ofe, 1, OfertasVentaActualizaDirecciontipoParametro.Facturacion, Patch("/rsocdir_cod", "FAC1"));

        Assert.Equal("ENV1/FAC1", p_bd.Valor($"select rscodir_env || '/' || rsocdir_fac from ggofe where ggofetip_cod = 'OV' and n_ofe = {v_oferta.N_ofe}"));
        // Only /rsocdir_cod is accepted here.
        Assert.Throws<ParametrosIncorrectosException>(() => v_caso.Ejecuta("G1", "E1", v_oferta.Ggofetip_cod, v_oferta.N_ofe, 1, OfertasVentaActualizaDirecciontipoParametro.Envio, Patch("/atte", "x")));
    }

    [Fact]
    public void OfertasVentaCreaLinea_NumeraEnSuCapituloYMueveElTotal()
    {
        IOfertasVentaCrea.Oferta v_oferta = Crea();
        var v_linea = p_bd.Caso<IOfertasVentaCreaLinea>().Ejecuta("G1", "E1", v_oferta.Ggofetip_cod, v_oferta.N_ofe, 1, 2, "sfE", "E", "Artículo E", null, 3, 7, 50, null, null, null, null);

        Assert.Equal((3, 10.5m), (v_linea.N_lin, v_linea.I_netoext));
        Assert.Equal((52m, 52m), (Ficha(v_oferta).I_linext, Ficha(v_oferta).I_ofeext));
    }

    [Fact]
    public void OfertasVentaDameLinea_DaSusImportesYDatos()
    {
        IOfertasVentaCrea.Oferta v_oferta = Crea();
        var v_linea = p_bd.Caso<IOfertasVentaDameLinea>().Ejecuta("G1", "E1", v_oferta.Ggofetip_cod, v_oferta.N_ofe, 1, 1, 1);
        // Line A of chapter 1: gross 2 × 10 = 20, net 18 after the 10 % discount.
        Assert.Equal((1, "Artículo A", 2m, 10m, 10m, 20m, 18m, "A", "sfA", "A"), (v_linea.N_lin, v_linea.Descrip, v_linea.C_uni1, v_linea.Pr_precio, v_linea.Pj_dtomed, v_linea.I_brutoemp, v_linea.I_netoext, v_linea.Gaart_cod, v_linea.Sf_ggofelin, v_linea.Ggofelcla!["c"]));
    }

    [Fact]
    public void OfertasVentaDameLineas_DaLasDeSuCapitulo()
    {
        IOfertasVentaCrea.Oferta v_oferta = Crea();
        Assert.Equal([("A", 18m), ("B", 15m)], Lineas(v_oferta, 1).Select(l => (l.Gaart_cod, l.I_netoext)));
        // Units above 2 keep B (3 units) and drop A (2).
        Assert.Equal(["B"], p_bd.Caso<IOfertasVentaDameLineas>().Ejecuta("G1", "E1", v_oferta.Ggofetip_cod, v_oferta.N_ofe, 1, 1,
            new() { Campo = "c_uni1", Operador = Operador.Mayor, Valor = 2 }, null, null, null).Select(l => l.Gaart_cod));
    }

    [Fact]
    public void OfertasVentaActualizaLinea_RecalculaImportesYTotal()
    {
        IOfertasVentaCrea.Oferta v_oferta = Crea();
        p_bd.Caso<IOfertasVentaActualizaLinea>().Ejecuta("G1", "E1", v_oferta.Ggofetip_cod, v_oferta.N_ofe, 1, 1, 2, [.. Patch("/c_uni1", 4), .. Patch("/pj_dtomed", 50)]);

        // Line B recomputed: gross 4 × 5.5 = 22, net 11 at 50 %; the net of 15 given at creation
        // is not kept.
        Assert.Equal((22m, 11m), Lineas(v_oferta, 1).Where(l => l.N_lin == 2).Select(l => (l.I_brutoemp, l.I_netoext)).Single());
        // 41.5 − 15 + 11 = 37.5.
        Assert.Equal(37.5m, Ficha(v_oferta).I_ofeext);
    }

    [Fact]
    public void OfertasVentaEliminaLinea_QuitaLaLineaYMueveElTotal()
    {
        IOfertasVentaCrea.Oferta v_oferta = Crea();
        p_bd.Caso<IOfertasVentaEliminaLinea>().Ejecuta("G1", "E1", v_oferta.Ggofetip_cod, v_oferta.N_ofe, 1, 1, 1);

        Assert.Equal([2], Lineas(v_oferta, 1).Select(l => l.N_lin));
        // 41.5 − 18 = 23.5.
        Assert.Equal(23.5m, Ficha(v_oferta).I_ofeext);
    }

    [Fact]
    public void OfertasVentaEliminaRevision_BorraLaUltimaConSusLineas()
    {
        IOfertasVentaCrea.Oferta v_oferta = Crea();
        Revision2(v_oferta);
        // Revision 2 is the last, so it may be removed.
        p_bd.Caso<IOfertasVentaEliminaRevision>().Ejecuta("G1", "E1", v_oferta.Ggofetip_cod, v_oferta.N_ofe, 2);

        Assert.Equal(1, Ficha(v_oferta).N_revision);
        Assert.Equal(0L, p_bd.Valor($"select count(*) from ggofelin where ggofetip_cod = 'OV' and n_ofe = {v_oferta.N_ofe} and n_revision = 2"));
    }

    [Fact]
    public void OfertasVentaCrea_RechazaEmpresaClienteYCodigosSfUsados()
    {
        // A fixed quote code, so a later call can repeat it.
        IOfertasVentaCrea.Oferta v_oferta = Crea("ERR", "quote-usado");
        Assert.Throws<NoExisteException>(() => Crea("ERR", p_emp: "E9"));
        Assert.Throws<NoExisteException>(() => Crea("ERR", p_cliente: 999999));
        // A quote code in use gives NoPermitido, unlike a reused client Salesforce code, which
        // gives ParametrosIncorrectos.
        Assert.Throws<NoPermitidoException>(() => Crea("ERR", "quote-usado"));
        // The opportunity code that Crea generated for the first offer.
        string v_oportunidad = (string)p_bd.Valor($"select sf_oportunidad from ggofe where ggofetip_cod = 'ERR' and n_ofe = {v_oferta.N_ofe}")!;
        // A new quote code with an opportunity code already in use is refused too.
        Assert.Throws<NoPermitidoException>(() => p_bd.Caso<IOfertasVentaCrea>().Ejecuta("G1", "E1", "otra", v_oportunidad, "ERR", Cliente(), null, null, DateTime.Today, "PEN", "r", "C", "EUR", [], null, null));
        // Only the first ERR offer was stored.
        Assert.Equal(1L, p_bd.Valor("select count(*) from ggofe where ggofetip_cod = 'ERR'"));
    }

    [Fact]
    public void OfertasVenta_OfertaORevisionInexistentesYRevisionNoUltima()
    {
        IOfertasVentaCrea.Oferta v_oferta = Crea();
        Assert.Throws<NoExisteException>(() => p_bd.Caso<IOfertasVentaDameFicha>().Ejecuta("G1", "E1", "OV", 999999));
        Assert.Throws<NoExisteException>(() => p_bd.Caso<IOfertasVentaDameRevisiones>().Ejecuta("G1", "E1", "OV", 999999, null, null, null, null));
        Assert.Throws<NoExisteException>(() => p_bd.Caso<IOfertasVentaDameRevision>().Ejecuta("G1", "E1", "OV", v_oferta.N_ofe, 9));
        Assert.Throws<NoExisteException>(() => p_bd.Caso<IOfertasVentaActualizaRevision>().Ejecuta("G1", "E1", "OV", v_oferta.N_ofe, 9, Patch("/atte", "x")));

        Revision2(v_oferta);
        // With revision 2 present, revision 1 is no longer the last: updating it, changing its
        // address or removing it throws NotSupportedException.
        Assert.Throws<NotSupportedException>(() => p_bd.Caso<IOfertasVentaActualizaRevision>().Ejecuta("G1", "E1", "OV", v_oferta.N_ofe, 1, Patch("/atte", "x")));
        Assert.Throws<NotSupportedException>(() => p_bd.Caso<IOfertasVentaActualizaDireccion>().Ejecuta("G1", "E1", "OV", v_oferta.N_ofe, 1, OfertasVentaActualizaDirecciontipoParametro.Envio, Patch("/rsocdir_cod", "x")));
        Assert.Throws<NotSupportedException>(() => p_bd.Caso<IOfertasVentaEliminaRevision>().Ejecuta("G1", "E1", "OV", v_oferta.N_ofe, 1));
        // Both revisions keep atte null, so none of the refused calls wrote anything.
        Assert.Equal(2L, p_bd.Valor($"select count(*) from ggofe where ggofetip_cod = 'OV' and n_ofe = {v_oferta.N_ofe} and atte is null"));
    }

    [Fact]
    public void OfertasVenta_LineaInexistente()
    {
        IOfertasVentaCrea.Oferta v_oferta = Crea();
        (string t, int n) = (v_oferta.Ggofetip_cod, v_oferta.N_ofe);
        Assert.Throws<NoExisteException>(() => p_bd.Caso<IOfertasVentaDameLinea>().Ejecuta("G1", "E1", t, n, 1, 1, 99));
        Assert.Throws<NoExisteException>(() => p_bd.Caso<IOfertasVentaActualizaLinea>().Ejecuta("G1", "E1", t, n, 1, 1, 99, Patch("/c_uni1", 1)));
        Assert.Throws<NoExisteException>(() => p_bd.Caso<IOfertasVentaEliminaLinea>().Ejecuta("G1", "E1", t, n, 1, 1, 99));
        // Creating a line in chapter 9, which does not exist, also fails as missing.
        Assert.Throws<NoExisteException>(() => p_bd.Caso<IOfertasVentaCreaLinea>().Ejecuta("G1", "E1", t, n, 1, 9, "sf", "X", "X", null, 1, 1, null, null, null, null, null));
        // The failed calls left the total at 41.5.
        Assert.Equal(41.5m, Ficha(v_oferta).I_ofeext);
    }
}
