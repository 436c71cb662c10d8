/*
 * Tests for the addresses of a razón social addressed by its code. Rsocial() creates a client
 * under a fresh GUID code together with its principal address, which the tests read as code "1".
 * Crea then adds addresses through IRsocialesCreaDireccion and returns the generated code. The
 * tests check numbering after the client's address, read, list with filter, order and the two
 * trailing arguments, and patch. They also check that unknown codes raise NoExisteException
 * without writing.
 */
using Dalrazo.CasosDeUso.Excepciones;
using Dalrazo.Filtros;
using Dalrazo.Jsons.Modelos;
using Dalrazo.Salesforce.Api.CasosDeUso.Abstracciones.Clientes;
using Dalrazo.Salesforce.Api.CasosDeUso.Abstracciones.Rsociales;

namespace Pruebas;

/// <summary>
/// Shares the "Bd" collection, so it never runs in parallel with the supplier or client tests on
/// the same database.
/// </summary>
[Collection("Bd")]
public class RsocialesPruebas(BaseDeDatos p_bd)
{
    /// <summary>Una razón social nueva, la de un cliente con su dirección principal (la 1).</summary>
    private string Rsocial()
    {
        // A GUID as the razón social code keeps each test's addresses apart.
        string v_rsocial = Guid.NewGuid().ToString();
        p_bd.Caso<IClientesCreaDireccion>().Ejecuta("G1", "E1", ClientesPruebas.CreaCliente(p_bd, p_rsocial: v_rsocial), IClientesCreaDireccion.TipoDireccion.Principal, "Sede", "Cliente 1", "28001", "ES", "28", "079", "Madrid", null, null, null, null);
        return v_rsocial;
    }

    /// <summary>
    /// SF code is "sf" + address; the other fixed values are compared field by field in the read
    /// test.
    /// </summary>
    private string Crea(string p_rsocial, string p_dir = "Mayor 1", string p_poblac = "Toledo") =>
        p_bd.Caso<IRsocialesCreaDireccion>().Ejecuta(p_rsocial, "sf" + p_dir, "Almacén", p_dir, "45001", "ES", "45", "168", p_poblac, "925", null, "a@x.es", "MEN").rsocdir_cod;

    private IRsocialesDameDireccion.RsocialesDameDireccionRespuestaOkDireccion Dame(string p_rsocial, string p_cod) =>
        p_bd.Caso<IRsocialesDameDireccion>().Ejecuta(p_rsocial, p_cod);

    private static JsonPatchOperacion[] Patch(string p_path, object? p_valor, string p_op = "replace") => [new() { Op = p_op, Path = p_path, Value = p_valor }];

    [Fact]
    public void RsocialesCreaDireccion_NumeraTrasLasDelClienteSinTipo()
    {
        string v_rsocial = Rsocial();

        // The client's address already holds "1", so two new ones are expected as "2" then "3".
        Assert.Equal(["2", "3"], new[] { Crea(v_rsocial), Crea(v_rsocial, "Mayor 2") });
        // The coalesce calls add nothing when tipo and ggclipr_cod are null, so 'sfMayor 1' || ' '
        // || 'Toledo' gives the expected string only if the new address has neither.
        Assert.Equal("sfMayor 1 Toledo", p_bd.Valor($"select sf_rsocdir || ' ' || poblac_nom || coalesce(tipo, '') || coalesce(ggclipr_cod::text, '') from rsocdir where rsocial_cod = '{v_rsocial}' and rsocdir_cod = '2'"));
    }

    [Fact]
    public void RsocialesDameDireccion_LeeLaDireccionEntera()
    {
        string v_rsocial = Rsocial(), v_cod = Crea(v_rsocial);

        Assert.Equal(new(v_cod, "sfMayor 1", "Almacén", "Mayor 1", "45001", "ES", "45", "168", "Toledo", "925", null, "a@x.es", "MEN"), Dame(v_rsocial, v_cod));
        var v_cliente = Dame(v_rsocial, "1");
        // The client's address is readable through this case too, with a null SF code since the
        // client case did not set one.
        Assert.Equal(("1", "Cliente 1", null), (v_cliente.rsocdir_cod, v_cliente.dir, v_cliente.sf_rsocdir));
    }

    [Fact]
    public void RsocialesDameDirecciones_DaLasDeLaRazonSocialConLasDelCliente()
    {
        string v_rsocial = Rsocial();
        Crea(v_rsocial, "Mayor 1", "Talavera");
        Crea(v_rsocial, "Mayor 2");
        Crea(Rsocial(), "Otra");
        IRsocialesDameDirecciones v_caso = p_bd.Caso<IRsocialesDameDirecciones>();

        // The client's address comes first, then the two created here; the address of the other
        // razón social is excluded.
        Assert.Equal(["Cliente 1", "Mayor 1", "Mayor 2"], v_caso.Ejecuta(v_rsocial, null, null, null, null).Select(d => d.dir));
        Condicion v_filtro = new() { Alguna = [new() { Campo = "Poblac_nom", Operador = Operador.Contiene, Valor = "to" }, new() { Campo = "dir", Operador = Operador.Igual, Valor = "Cliente 1" }] };
        Ordenacion v_orden = new() { Campos = [new() { Campo = "rsocdir_cod", Direccion = Direccion.Descendente }] };
        // Codes are ordered descending, so "1" comes last; the test expects it to be the only code
        // once the filter and the last two arguments are applied.
        Assert.Equal(["1"], v_caso.Ejecuta(v_rsocial, v_filtro, v_orden, 2, 1).Select(d => d.rsocdir_cod));
    }

    [Fact]
    public void RsocialesActualizaDireccion_CambiaYBorraCampos()
    {
        string v_rsocial = Rsocial(), v_cod = Crea(v_rsocial);

        // The path is written "/Dir" and the assertion still expects the dir field to change.
        p_bd.Caso<IRsocialesActualizaDireccion>().Ejecuta(v_rsocial, v_cod, [.. Patch("/Dir", "Nueva 5"), .. Patch("/e_mail", null, "remove")]);

        var v_direccion = Dame(v_rsocial, v_cod);
        // poblac_nom staying "Toledo" shows that fields outside the patch are untouched.
        Assert.Equal(("Nueva 5", null, "Toledo"), (v_direccion.dir, v_direccion.e_mail, v_direccion.poblac_nom));
    }

    [Fact]
    public void Rsociales_RazonSocialODireccionDesconocida_NoExiste()
    {
        string v_rsocial = Rsocial(), v_nada = Guid.NewGuid().ToString();

        Assert.Throws<NoExisteException>(() => Crea(v_nada));
        Assert.Throws<NoExisteException>(() => Dame(v_nada, "1"));
        Assert.Throws<NoExisteException>(() => p_bd.Caso<IRsocialesDameDirecciones>().Ejecuta(v_nada, null, null, null, null));
        Assert.Throws<NoExisteException>(() => p_bd.Caso<IRsocialesActualizaDireccion>().Ejecuta(v_nada, "1", Patch("/dir", "x")));
        Assert.Throws<NoExisteException>(() => Dame(v_rsocial, "9"));
        Assert.Throws<NoExisteException>(() => p_bd.Caso<IRsocialesActualizaDireccion>().Ejecuta(v_rsocial, "9", Patch("/dir", "x")));
        // Only the client's address exists across both codes, so the failed Crea on the unknown
        // code stored nothing.
        Assert.Equal(1L, p_bd.Valor($"select count(*) from rsocdir where rsocial_cod in ('{v_nada}', '{v_rsocial}')"));
    }
}
