/*
 * Integration tests for the supplier use cases, run against a real database through p_bd. The
 * helpers create a supplier through IProveedoresCrea and then add contacts and addresses by type.
 * Each test reads the result back either through the matching Dame case or with raw SQL through
 * p_bd.Valor. Fresh GUIDs keep every test on its own rows. The last tests check that supplier and
 * client cases do not return each other's codes, and that a rejected create leaves no row behind.
 */
using Dalrazo.CasosDeUso.Excepciones;
using Dalrazo.Jsons.Modelos;
using Dalrazo.Salesforce.Api.CasosDeUso.Abstracciones.Clientes;
using Dalrazo.Salesforce.Api.CasosDeUso.Abstracciones.Proveedores;
using Tipo = Dalrazo.Salesforce.Api.CasosDeUso.Abstracciones.Proveedores.IProveedoresCreaDireccion.TipoDireccion;
using TipoDame = Dalrazo.Salesforce.Api.CasosDeUso.Abstracciones.Proveedores.IProveedoresDameDireccion.Tipo;

namespace Pruebas;

/// <summary>
/// xUnit runs the classes of one collection one at a time, so these tests never run in parallel
/// with other "Bd" classes on the shared database; xUnit supplies p_bd.
/// </summary>
[Collection("Bd")]
public class ProveedoresPruebas(BaseDeDatos p_bd)
{
    /// <summary>
    /// Returns the new Ggclipr_cod. Two GUIDs, one for the SF code unless p_sf is given and one for
    /// the fifth argument, let repeated calls coexist. Passing p_sf reuses a code, which the
    /// duplicate test relies on. The literals "D", 1, 2 and 3, the "Razón " prefix and the two
    /// dictionaries are read back by the ficha test.
    /// </summary>
    private int Proveedor(string p_nombre = "Prov", string? p_sf = null, string p_emp = "E1") =>
        p_bd.Caso<IProveedoresCrea>().Ejecuta("G1", p_emp, p_sf ?? Guid.NewGuid().ToString(), p_nombre, Guid.NewGuid().ToString(), "web", "D", "S", "N", 1, 2, null, null,
            null, null, "NP", null, null, "EUR", null, null, null, "ES", null, 3, "UD", null, null, null, null, "Razón " + p_nombre,
            new Dictionary<string, string> { ["sector"] = "madera" }, new Dictionary<string, string> { ["nota"] = "dos" }).Ggclipr_cod;

    /// <summary>
    /// Wraps one operation in an array so tests can spread several into one patch with [.. a, ..
    /// b]. A "remove" operation is built with a null value.
    /// </summary>
    private static JsonPatchOperacion[] Patch(string p_path, object? p_valor, string p_op = "replace") => [new() { Op = p_op, Path = p_path, Value = p_valor }];

    private void CreaContacto(int p_pro, string p_nombre, string p_tipo = "COM") =>
        p_bd.Caso<IProveedoresCreaContacto>().Ejecuta("G1", p_pro, "E1", "sf" + p_nombre, p_tipo, p_nombre, "922", null, p_nombre + "@p.es", null, null, null, null);

    /// <summary>
    /// Always looks up type COM, so contacts created with another type cannot be read through this
    /// helper.
    /// </summary>
    private IProveedoresDameContacto.ProveedoresDameContactoRespuestaOkContacto DameContacto(int p_pro, string p_nombre) => p_bd.Caso<IProveedoresDameContacto>().Ejecuta("G1", p_pro, "COM", p_nombre);

    private string CreaDireccion(int p_pro, Tipo p_tipo, string p_dir = "Puerto 1") =>
        p_bd.Caso<IProveedoresCreaDireccion>().Ejecuta("G1", "E1", p_pro, p_tipo, null, p_dir, null, "ES", null, null, null, null, null, null, null).Rsocdir_cod;

    private IProveedoresDameDireccion.ProveedoresDameDireccionRespuestaOkDireccion DameDireccion(int p_pro, TipoDame p_tipo) => p_bd.Caso<IProveedoresDameDireccion>().Ejecuta("G1", p_pro, p_tipo);

    /// <summary>
    /// Flattens each address to "Tipo Dir" so one assertion checks both content and order; filter
    /// and ordering are left null.
    /// </summary>
    private IEnumerable<string> DameDirecciones(int p_pro) => p_bd.Caso<IProveedoresDameDirecciones>().Ejecuta("G1", p_pro, null!, null!, null, null).Select(d => $"{d.Tipo} {d.Dir}");

    [Fact]
    public void ProveedoresCrea_GuardaProveedorSinCondicionDePago() =>
        Assert.Equal("P Razón Crea", p_bd.Valor($"select concat_ws(' ', clipr, fpago_cod, rsocial_nom) from ggclipr join rsocial using (rsocial_cod) where ggclipr_cod = {Proveedor("Crea")}"));

    [Fact]
    public void ProveedoresDameFicha_LeeElProveedorEntero()
    {
        var v_f = p_bd.Caso<IProveedoresDameFicha>().Ejecuta("G1", Proveedor("Ficha"), "E1");
        Assert.Equal(("Ficha", "Razón Ficha", "D", 1, 2, 3, "madera", "dos"), (v_f.Ggclipr_nom, v_f.Rsocial_nom, v_f.Portes_pd, v_f.Tipfactalb, v_f.Gvfacnivel_cod, v_f.Ggclipr_fac, v_f.Ggcliclasi["sector"], v_f.Ggcliprobs["nota"]));
    }

    [Fact]
    public void ProveedoresDameLista_DaLosProveedoresYNoLosClientes()
    {
        string v_nombre = Guid.NewGuid().ToString();
        // Supplier and client share the same GUID name, so the same ggclipr_nom filter matches
        // both and each list must keep only its own code.
        int v_pro = Proveedor(v_nombre), v_cli = ClientesPruebas.CreaCliente(p_bd, null, v_nombre);
        Dalrazo.Filtros.Condicion v_filtro = new() { Campo = "ggclipr_nom", Valor = v_nombre };
        Assert.Equal([v_pro], p_bd.Caso<IProveedoresDameLista>().Ejecuta("G1", "E1", v_filtro, null!, null, null).Select(p => p.Ggclipr_cod));
        Assert.Equal([v_cli], p_bd.Caso<IClientesDameLista>().Ejecuta("G1", "E1", v_filtro, null!, null, null).Select(c => c.Ggclipr_cod));
    }

    [Fact]
    public void ProveedoresActualiza_CambiaYBorraCampos()
    {
        int v_pro = Proveedor();
        p_bd.Caso<IProveedoresActualiza>().Ejecuta("G1", v_pro, "E1", [.. Patch("/web", "nueva"), .. Patch("/ggcliclasi", null, "remove")]);
        var v_f = p_bd.Caso<IProveedoresDameFicha>().Ejecuta("G1", v_pro, "E1");
        // A "remove" on /ggcliclasi is expected to leave the dictionary null, not empty.
        Assert.Equal(("nueva", null), (v_f.Web, v_f.Ggcliclasi));
    }

    [Fact]
    public void ProveedoresCreaContacto_GuardaElContacto()
    {
        int v_pro = Proveedor();
        CreaContacto(v_pro, "Ana");
        Assert.Equal("sfAna Ana@p.es", p_bd.Valor($"select sf_ggclicontdef || ' ' || email from ggclicont where ggclipr_cod = {v_pro}"));
    }

    [Fact]
    public void ProveedoresDameContacto_LeeElContacto()
    {
        int v_pro = Proveedor();
        CreaContacto(v_pro, "Eva");
        Assert.Equal(new("sfEva", "COM", "Eva", "922", null, "Eva@p.es", null, null, null, null), DameContacto(v_pro, "Eva"));
    }

    [Fact]
    public void ProveedoresDameContactos_DaLosDelProveedor()
    {
        int v_pro = Proveedor();
        CreaContacto(v_pro, "Luis");
        CreaContacto(v_pro, "Rosa", "ADM");
        CreaContacto(Proveedor(), "Otro");
        // Expects Rosa before Luis although Luis was created first. The contact of the second
        // supplier must not appear.
        Assert.Equal(["Rosa", "Luis"], p_bd.Caso<IProveedoresDameContactos>().Ejecuta("G1", v_pro, null!, null!, null, null).Select(c => c.Nombre));
    }

    [Fact]
    public void ProveedoresActualizaContacto_CambiaElContacto()
    {
        int v_pro = Proveedor();
        CreaContacto(v_pro, "Pilar");
        p_bd.Caso<IProveedoresActualizaContacto>().Ejecuta("G1", v_pro, "COM", "Pilar", "E1", [.. Patch("/telefonos", "600"), .. Patch("/email", null, "remove")]);
        var v_c = DameContacto(v_pro, "Pilar");
        Assert.Equal(("600", null), (v_c.Telefonos, v_c.Email));
    }

    [Fact]
    public void ProveedoresEliminaContacto_BorraElContacto()
    {
        int v_pro = Proveedor();
        CreaContacto(v_pro, "Marta");
        p_bd.Caso<IProveedoresEliminaContacto>().Ejecuta("G1", v_pro, "COM", "Marta", "E1");
        Assert.Throws<NoExisteException>(() => DameContacto(v_pro, "Marta"));
    }

    [Fact]
    public void ProveedoresCreaDireccion_GuardaElCodigoDelTipo()
    {
        int v_pro = Proveedor();
        string v_cod = CreaDireccion(v_pro, Tipo.EnvioFiscal);
        // The tipo column holds a short code, here PEF for EnvioFiscal, not the enum name.
        Assert.Equal(v_cod + " PEF", p_bd.Valor($"select rsocdir_cod || ' ' || tipo from rsocdir where ggclipr_cod = {v_pro}"));
    }

    [Fact]
    public void ProveedoresDameDireccion_DaLaDelTipoONoExiste()
    {
        int v_pro = Proveedor();
        string v_cod = CreaDireccion(v_pro, Tipo.EnvioHabitual, "Muelle 2");
        var v_d = DameDireccion(v_pro, TipoDame.EnvioHabitual);
        Assert.Equal((v_cod, "EnvioHabitual", "Muelle 2"), (v_d.Rsocdir_cod, v_d.Tipo.ToString(), v_d.Dir));
        // Only EnvioHabitual exists, so asking for Habitual must throw rather than fall back to
        // another type.
        Assert.Throws<NoExisteException>(() => DameDireccion(v_pro, TipoDame.Habitual));
    }

    [Fact]
    public void ProveedoresDameDirecciones_LeeCadaTipoGuardado()
    {
        int v_pro = Proveedor();
        // Creates one address per enum value, using the value's name as the address text.
        foreach (Tipo v_tipo in Enum.GetValues<Tipo>())
            CreaDireccion(v_pro, v_tipo, v_tipo.ToString());
        // Enum.GetNames lists names by underlying value, so the listing must come back in that
        // order with the read-side Tipo printing the same names.
        Assert.Equal(Enum.GetNames<Tipo>().Select(t => $"{t} {t}"), DameDirecciones(v_pro));
    }

    [Fact]
    public void ProveedoresActualizaDireccion_CambiaLaDelTipo()
    {
        int v_pro = Proveedor();
        CreaDireccion(v_pro, Tipo.Habitual);
        // Each address case declares its own type enum, so the create-side Tipo cannot be passed
        // here.
        p_bd.Caso<IProveedoresActualizaDireccion>().Ejecuta("G1", "E1", v_pro, IProveedoresActualizaDireccion.ProveedoresActualizaDirecciontipoParametro.Habitual, Patch("/dir", "Nueva 5"));
        Assert.Equal("Nueva 5", DameDireccion(v_pro, TipoDame.Habitual).Dir);
    }

    [Fact]
    public void ProveedoresEliminaDireccion_BorraLaDelTipo()
    {
        int v_pro = Proveedor();
        CreaDireccion(v_pro, Tipo.Envio);
        CreaDireccion(v_pro, Tipo.Fiscal);
        p_bd.Caso<IProveedoresEliminaDireccion>().Ejecuta("G1", "E1", v_pro, IProveedoresEliminaDireccion.ProveedoresEliminaDirecciontipoParametro.Envio);
        // Only the Envio address is removed; the Fiscal one with the default "Puerto 1" text must
        // remain.
        Assert.Equal(["Fiscal Puerto 1"], DameDirecciones(v_pro));
    }

    [Fact]
    public void Proveedores_ClienteNoEsProveedorNiAlReves()
    {
        int v_cli = ClientesPruebas.CreaCliente(p_bd), v_pro = Proveedor();
        // The supplier gets a contact and an address so the empty client listings below prove
        // filtering, not just absence of data.
        CreaContacto(v_pro, "Pro");
        CreaDireccion(v_pro, Tipo.Envio);
        Assert.Throws<NoExisteException>(() => p_bd.Caso<IProveedoresDameFicha>().Ejecuta("G1", v_cli, "E1"));
        Assert.Throws<NoExisteException>(() => p_bd.Caso<IClientesDameFicha>().Ejecuta("G1", v_pro, "E1"));
        Assert.Empty(p_bd.Caso<IClientesDameContactos>().Ejecuta("G1", v_pro, null, null, null, null));
        Assert.Empty(p_bd.Caso<IClientesDameDirecciones>().Ejecuta("G1", v_pro, null!, null!, null, null));
    }

    [Fact]
    public void ProveedoresCrea_EmpresaDesconocidaOCodigoSfUsado_NoCrea()
    {
        string v_sf = Guid.NewGuid().ToString();
        Proveedor("Primero", v_sf);
        // The unknown company "E9" must fail with NoExisteException before anything is stored.
        Assert.Throws<NoExisteException>(() => Proveedor("Nunca", null, "E9"));
        Assert.Throws<ParametrosIncorrectosException>(() => Proveedor("Nunca", v_sf));
        // count(*) comes back as a 64-bit value, hence 0L. Zero shows that neither rejected call
        // left a row.
        Assert.Equal(0L, p_bd.Valor("select count(*) from ggclipr where ggclipr_nom = 'Nunca'"));
    }
}
