/*
 * Runs the client use cases end to end against the shared test database. Each test makes its own
 * client through IClientesCrea, calls use cases resolved by BaseDeDatos.Caso, and checks the
 * outcome through other use cases or through raw SQL with Valor. Patches are arrays built by Patch
 * and filters are Condicion objects built by Filtro. The database is not reset between tests, so
 * lists are narrowed by a unique name prefix or by client code.
 */
using Dalrazo.CasosDeUso.Excepciones;
using Dalrazo.Filtros;
using Dalrazo.Jsons.Modelos;
using Dalrazo.Salesforce.Api.CasosDeUso.Abstracciones.Clientes;
using TipoLista = Dalrazo.Salesforce.Api.CasosDeUso.Abstracciones.Clientes.IClientesDameDirecciones.ClientesDameDireccionesRespuestaOkDireccion.TipoDireccion;
using TipoFicha = Dalrazo.Salesforce.Api.CasosDeUso.Abstracciones.Clientes.IClientesDameDireccion.ClientesDameDireccionRespuestaOkDireccion.TipoDireccion;

namespace Pruebas;

/// <summary>
/// Shares the one BaseDeDatos with the other classes of the collection, which xUnit runs one at a
/// time; rows outlive each test, hence the random codes and prefixes.
/// </summary>
[Collection("Bd")]
public class ClientesPruebas(BaseDeDatos p_bd)
{
    /// <summary>Crea un cliente de G1 con condición de pago, clasificaciones y observaciones, y devuelve su código.</summary>
    public static int CreaCliente(BaseDeDatos p_bd, string? p_sf = null, string p_nombre = "Cliente", string p_emp = "E1", string? p_rsocial = null) =>
        p_bd.Caso<IClientesCrea>().Ejecuta("G1", p_emp, p_sf ?? Guid.NewGuid().ToString(), p_nombre, p_rsocial ?? Guid.NewGuid().ToString(), "web", "P", "S", "N", 1, 2, null, null,
            new DateTime(2024, 1, 15), null, "NP", null, null, "EUR", null, null, null, "ES", null, 3, "UD", null, null, null, null, "Razón " + p_nombre,
            new("Treinta días", "TRF", 30, null, null, "S", null), new Dictionary<string, string?> { ["sector"] = "metal" }, new Dictionary<string, string?> { ["nota"] = "uno" }).Ggclipr_cod;

    /// <summary>
    /// A new client of company E1 with fresh Salesforce and razón social codes, so each call adds
    /// its own razón social.
    /// </summary>
    private int Cliente(string p_nombre = "Cliente") => CreaCliente(p_bd, null, p_nombre);

    /// <summary>
    /// One operation per array lets a test join several with spreads, as in [.. Patch(a), ..
    /// Patch(b)].
    /// </summary>
    private static JsonPatchOperacion[] Patch(string p_path, object? p_valor, string p_op = "replace") => [new() { Op = p_op, Path = p_path, Value = p_valor }];

    private static Condicion Filtro(string p_campo, object p_valor, Operador p_operador = Operador.Igual) => new() { Campo = p_campo, Operador = p_operador, Valor = p_valor };

    /// <summary>
    /// The contact's Salesforce code is "sf" plus the name and its email is the name at x.es; the
    /// tests check both.
    /// </summary>
    private void CreaContacto(int p_cliente, string p_nombre, string p_tipo = "COM") =>
        p_bd.Caso<IClientesCreaContacto>().Ejecuta("G1", p_cliente, "E1", "sf" + p_nombre, p_tipo, p_nombre, "911", null, p_nombre + "@x.es", null, null, null, null);

    /// <summary>
    /// Looks a contact up by client, type COM and name.
    /// </summary>
    private IClientesDameContacto.ClientesDameContactoRespuestaOkContacto DameContacto(int p_cliente, string p_nombre) =>
        p_bd.Caso<IClientesDameContacto>().Ejecuta("G1", p_cliente, "COM", p_nombre);

    /// <summary>
    /// Returns the address code, a string numbered within the razón social.
    /// </summary>
    private string CreaDireccion(int p_cliente, IClientesCreaDireccion.TipoDireccion p_tipo, string p_dir = "Mayor 1") =>
        p_bd.Caso<IClientesCreaDireccion>().Ejecuta("G1", "E1", p_cliente, p_tipo, "Sede", p_dir, "28001", "ES", "28", "079", "Madrid", null, null, null, null).Rsocdir_cod;

    private IClientesDameDireccion.ClientesDameDireccionRespuestaOkDireccion DameDireccion(int p_cliente, IClientesDameDireccion.Tipo p_tipo) =>
        p_bd.Caso<IClientesDameDireccion>().Ejecuta("G1", p_cliente, p_tipo);

    [Fact]
    public void ClientesCrea_GuardaClienteYCreaSuRazonSocialSiFalta()
    {
        string v_rsocial = Guid.NewGuid().ToString();
        int v_uno = CreaCliente(p_bd, null, "Uno", "E1", v_rsocial), v_dos = CreaCliente(p_bd, null, "Dos", "E1", v_rsocial);

        Assert.NotEqual(v_uno, v_dos);
        // The second client reads 'Razón Uno' though it passed 'Razón Dos': the razón social
        // created by the first call is reused, not renamed; 'TRF' comes from its payment
        // condition.
        Assert.Equal("C TRF Razón Uno", p_bd.Valor($"select clipr || ' ' || fpago_cod || ' ' || rsocial_nom from ggclipr join rsocial using (rsocial_cod) where ggclipr_cod = {v_dos}"));
    }

    [Fact]
    public void ClientesDameFicha_LeeElClienteEntero()
    {
        var v_ficha = p_bd.Caso<IClientesDameFicha>().Ejecuta("G1", Cliente("Ficha"), "E1");

        // The tuple pairs each field with the argument CreaCliente gave it, so one assert reports
        // any mismatch.
        Assert.Equal(("Ficha", "Razón Ficha", "web", 1, 2, 3, "UD", new DateTime(2024, 1, 15)), (v_ficha.Ggclipr_nom, v_ficha.Rsocial_nom, v_ficha.Web, v_ficha.Tipfactalb, v_ficha.Gvfacnivel_cod, v_ficha.Ggclipr_fac, v_ficha.Gaunitip_pr, v_ficha.F_alta));
        // The payment condition comes back as a record equal to the one passed at creation, nulls
        // included.
        Assert.Equal(new("Treinta días", "TRF", 30, null, null, "S", null), v_ficha.RsoccondiRespuestaOkCliente);
        Assert.Equal(("metal", "uno"), (v_ficha.Ggcliclasi!["sector"], v_ficha.Ggcliprobs!["nota"]));
    }

    [Fact]
    public void ClientesDameLista_FiltraPorEmpresaOrdenaYPagina()
    {
        // E2 may already exist from an earlier test in the shared database; on conflict do nothing
        // keeps the insert from failing.
        p_bd.Sql("insert into emp values ('G1', 'E2', 'Empresa dos') on conflict do nothing");
        // The unique prefix makes the Contiene filter match only this test's three clients.
        string v_prefijo = Guid.NewGuid().ToString("N");
        int v_a = Cliente(v_prefijo + "A"), v_b = Cliente(v_prefijo + "B");
        // Client C belongs to E2, so listing E1 must leave it out.
        CreaCliente(p_bd, null, v_prefijo + "C", "E2");
        Condicion v_filtro = Filtro("Ggclipr_nom", v_prefijo, Operador.Contiene);
        Ordenacion v_orden = new() { Campos = [new() { Campo = "ggclipr_nom", Direccion = Direccion.Descendente }] };
        IClientesDameLista v_lista = p_bd.Caso<IClientesDameLista>();

        // With no ordering (null! passes null to a non-nullable parameter) and no paging, A comes
        // before B, the order they were created.
        Assert.Equal([v_a, v_b], v_lista.Ejecuta("G1", "E1", v_filtro, null!, null, null).Select(c => c.Ggclipr_cod));
        // Names descending give B, A; paging with 2 then 1 returns only A, so the first is the
        // page number and the second the page size. Field names match whatever their case:
        // Ggclipr_nom in the filter, ggclipr_nom in the order.
        Assert.Equal([v_a], v_lista.Ejecuta("G1", "E1", v_filtro, v_orden, 2, 1).Select(c => c.Ggclipr_cod));
        // Each list row carries the client's payment condition.
        Assert.Equal("TRF", Assert.Single(v_lista.Ejecuta("G1", "E1", Filtro("ggclipr_nom", v_prefijo + "B"), null!, null, null)).RsoccondiRespuestaOkCliente!.Fpago_cod);
    }

    [Fact]
    public void ClientesActualiza_CambiaYBorraCampos()
    {
        int v_cliente = Cliente();

        // /diapag2 reaches a field of the payment condition from the top level, and remove on
        // /ggcliprobs leaves the observations null.
        p_bd.Caso<IClientesActualiza>().Ejecuta("G1", "E1", v_cliente, [.. Patch("/Web", "nueva"), .. Patch("/diapag2", 60, "add"), .. Patch("/ggcliprobs", null, "remove")]);

        var v_ficha = p_bd.Caso<IClientesDameFicha>().Ejecuta("G1", v_cliente, "E1");
        Assert.Equal(("nueva", 60, null), (v_ficha.Web, v_ficha.RsoccondiRespuestaOkCliente!.Diapag2, v_ficha.Ggcliprobs));
    }

    [Fact]
    public void ClientesCreaContacto_GuardaElContacto()
    {
        int v_cliente = Cliente();
        CreaContacto(v_cliente, "Ana");
        Assert.Equal("sfAna Ana@x.es", p_bd.Valor($"select sf_ggclicontdef || ' ' || email from ggclicont where ggclipr_cod = {v_cliente} and contactip_cod = 'COM' and nombre = 'Ana'"));
    }

    [Fact]
    public void ClientesDameContacto_LeeElContacto()
    {
        int v_cliente = Cliente();
        CreaContacto(v_cliente, "Eva");
        // Record equality checks all ten fields, the nulls included.
        Assert.Equal(new("sfEva", "COM", "Eva", "911", null, "Eva@x.es", null, null, null, null), DameContacto(v_cliente, "Eva"));
    }

    [Fact]
    public void ClientesDameContactos_DaLosDelClienteEnOrdenDeClave()
    {
        int v_cliente = Cliente();
        CreaContacto(v_cliente, "Luis");
        CreaContacto(v_cliente, "Juan");
        CreaContacto(v_cliente, "Rosa", "ADM");
        // A contact of another client, which must not show in the lists below.
        CreaContacto(Cliente(), "Otro");

        // Key order puts type ADM before COM, then names ascending: Rosa, Juan, Luis; the creation
        // order of Luis before Juan is not kept.
        Assert.Equal(["Rosa", "Juan", "Luis"], p_bd.Caso<IClientesDameContactos>().Ejecuta("G1", v_cliente, null, null, null, null).Select(c => c.Nombre));
        // Contains "u" keeps Juan and Luis; page 2 of size 1 leaves Luis.
        Assert.Equal(["Luis"], p_bd.Caso<IClientesDameContactos>().Ejecuta("G1", v_cliente, Filtro("nombre", "u", Operador.Contiene), null, 2, 1).Select(c => c.Nombre));
    }

    [Fact]
    public void ClientesActualizaContacto_CambiaElContacto()
    {
        int v_cliente = Cliente();
        CreaContacto(v_cliente, "Pilar");
        p_bd.Caso<IClientesActualizaContacto>().Ejecuta("G1", v_cliente, "COM", "Pilar", "E1", [.. Patch("/telefonos", "600"), .. Patch("/email", null, "remove")]);
        Assert.Equal(("600", null), (DameContacto(v_cliente, "Pilar").Telefonos, DameContacto(v_cliente, "Pilar").Email));
    }

    [Fact]
    public void ClientesEliminaContacto_BorraElContacto()
    {
        int v_cliente = Cliente();
        CreaContacto(v_cliente, "Marta");
        p_bd.Caso<IClientesEliminaContacto>().Ejecuta("G1", v_cliente, "COM", "Marta", "E1");
        // A removed contact fails with the same message as one that never existed.
        Assert.Equal("No existe el contacto del cliente.", Assert.Throws<NoExisteException>(() => DameContacto(v_cliente, "Marta")).Message);
    }

    [Fact]
    public void ClientesCreaDireccion_NumeraDentroDeLaRazonSocial()
    {
        string v_rsocial = Guid.NewGuid().ToString();
        int v_uno = CreaCliente(p_bd, null, "Uno", "E1", v_rsocial), v_dos = CreaCliente(p_bd, null, "Dos", "E1", v_rsocial);

        // Numbers run per razón social, not per client: the two clients share one, so their
        // addresses get 1, 2 and 3 in call order, the array being built left to right.
        Assert.Equal(["1", "2", "3"], new[] { CreaDireccion(v_uno, IClientesCreaDireccion.TipoDireccion.Principal), CreaDireccion(v_dos, IClientesCreaDireccion.TipoDireccion.Principal), CreaDireccion(v_uno, IClientesCreaDireccion.TipoDireccion.Envio) });
        // A client with its own razón social starts again at 1.
        Assert.Equal("1", CreaDireccion(Cliente(), IClientesCreaDireccion.TipoDireccion.Principal));
        // The address row records the shared razón social, type PR for the Principal address and
        // the group.
        Assert.Equal($"{v_rsocial} PR G1", p_bd.Valor($"select rsocial_cod || ' ' || tipo || ' ' || empgrupo_cod from rsocdir where ggclipr_cod = {v_dos}"));
    }

    [Fact]
    public void ClientesDameDireccion_DaLaDelTipoONoExiste()
    {
        int v_cliente = Cliente();
        string v_cod = CreaDireccion(v_cliente, IClientesCreaDireccion.TipoDireccion.Envio, "Envío 2");

        var v_direccion = DameDireccion(v_cliente, IClientesDameDireccion.Tipo.Envio);
        Assert.Equal((v_cod, TipoFicha.Envio, "Envío 2", "Madrid"), (v_direccion.Rsocdir_cod, v_direccion.Tipo, v_direccion.Dir, v_direccion.Poblac_nom));
        // The client has only an Envio address, so asking for Principal fails.
        Assert.Throws<NoExisteException>(() => DameDireccion(v_cliente, IClientesDameDireccion.Tipo.Principal));
    }

    [Fact]
    public void ClientesDameDirecciones_LeeCadaTipoGuardadoConSuAlias()
    {
        int v_cliente = Cliente();
        // One address per member of the create enum, each with the member's name as its street, so
        // the assertions below can pair types with streets.
        foreach (IClientesCreaDireccion.TipoDireccion v_tipo in Enum.GetValues<IClientesCreaDireccion.TipoDireccion>())
            CreaDireccion(v_cliente, v_tipo, v_tipo.ToString());

        var v_lista = p_bd.Caso<IClientesDameDirecciones>().Ejecuta("G1", v_cliente, null!, null!, null, null);

        // Read through the list, the types carry the list enum's names: Principal is Cliente,
        // Suministro is AlbaranAsociado, Envio stays Envio, CobroRecibosCliente is CobrosFacturas
        // and PagoRecibosCliente is EnvioNocturno.
        Assert.Equal([TipoLista.Cliente, TipoLista.AlbaranAsociado, TipoLista.Envio, TipoLista.CobrosFacturas, TipoLista.EnvioNocturno], v_lista.Select(d => d.Tipo));
        Assert.Equal(["Principal", "Suministro", "Envio", "CobroRecibosCliente", "PagoRecibosCliente"], v_lista.Select(d => d.Dir));
        var v_principal = DameDireccion(v_cliente, IClientesDameDireccion.Tipo.Principal);
        // The single-address read names the same row Principal, under the ficha enum.
        Assert.Equal((v_lista[0].Rsocdir_cod, TipoFicha.Principal), (v_principal.Rsocdir_cod, v_principal.Tipo));
    }

    [Fact]
    public void ClientesActualizaDireccion_CambiaLaDelTipo()
    {
        int v_cliente = Cliente();
        CreaDireccion(v_cliente, IClientesCreaDireccion.TipoDireccion.Suministro);
        IClientesActualizaDireccion v_caso = p_bd.Caso<IClientesActualizaDireccion>();

        v_caso.Ejecuta("G1", "E1", v_cliente, IClientesActualizaDireccion.ClientesActualizaDirecciontipoParametro.Suministro, Patch("/Dir", "Nueva 5"));

        Assert.Equal("Nueva 5", DameDireccion(v_cliente, IClientesDameDireccion.Tipo.Suministro).Dir);
        // Only a Suministro address exists, so updating Envio fails as missing.
        Assert.Throws<NoExisteException>(() => v_caso.Ejecuta("G1", "E1", v_cliente, IClientesActualizaDireccion.ClientesActualizaDirecciontipoParametro.Envio, Patch("/dir", "x")));
    }

    [Fact]
    public void ClientesEliminaDireccion_BorraLaDelTipo()
    {
        int v_cliente = Cliente();
        CreaDireccion(v_cliente, IClientesCreaDireccion.TipoDireccion.Envio);
        CreaDireccion(v_cliente, IClientesCreaDireccion.TipoDireccion.Principal);
        IClientesEliminaDireccion v_caso = p_bd.Caso<IClientesEliminaDireccion>();

        v_caso.Ejecuta("G1", "E1", v_cliente, IClientesEliminaDireccion.ClientesEliminaDirecciontipoParametro.Envio);

        Assert.Throws<NoExisteException>(() => DameDireccion(v_cliente, IClientesDameDireccion.Tipo.Envio));
        // Removing Envio leaves the Principal address in place.
        Assert.NotNull(DameDireccion(v_cliente, IClientesDameDireccion.Tipo.Principal));
        // A second removal of the same type fails as missing.
        Assert.Throws<NoExisteException>(() => v_caso.Ejecuta("G1", "E1", v_cliente, IClientesEliminaDireccion.ClientesEliminaDirecciontipoParametro.Envio));
    }

    [Fact]
    public void Clientes_ClienteOContactoDesconocido_NoExiste()
    {
        int v_cliente = Cliente();
        CreaContacto(v_cliente, "Sara");

        Assert.Equal("No existe el cliente.", Assert.Throws<NoExisteException>(() => p_bd.Caso<IClientesDameFicha>().Ejecuta("G1", -1, "E1")).Message);
        // The client exists in group G1; under G2 it is reported missing.
        Assert.Equal("No existe el cliente.", Assert.Throws<NoExisteException>(() => p_bd.Caso<IClientesEliminaContacto>().Ejecuta("G2", v_cliente, "COM", "Sara", "E1")).Message);
        // Sara is of type COM, so type ADM finds no contact.
        Assert.Equal("No existe el contacto del cliente.", Assert.Throws<NoExisteException>(() => p_bd.Caso<IClientesActualizaContacto>().Ejecuta("G1", v_cliente, "ADM", "Sara", "E1", Patch("/telefonos", "1"))).Message);
        Assert.Throws<NoExisteException>(() => p_bd.Caso<IClientesActualiza>().Ejecuta("G1", "E1", -1, Patch("/web", "x")));
        // An unknown contact type also fails as missing, and the count below shows no second
        // contact was written.
        Assert.Throws<NoExisteException>(() => CreaContacto(v_cliente, "Sara", "XXX"));
        Assert.Equal(1L, p_bd.Valor($"select count(*) from ggclicont where ggclipr_cod = {v_cliente}"));
    }

    [Fact]
    public void ClientesCrea_EmpresaDesconocidaOCodigoSfUsado_NoCrea()
    {
        string v_sf = Guid.NewGuid().ToString();
        CreaCliente(p_bd, v_sf);

        Assert.Throws<NoExisteException>(() => CreaCliente(p_bd, null, "Sin empresa", "E9"));
        // A Salesforce code already in use gives ParametrosIncorrectos, not NoExiste.
        Assert.Throws<ParametrosIncorrectosException>(() => CreaCliente(p_bd, v_sf, "Repetido"));
        // Neither failed call left a client row.
        Assert.Equal(0L, p_bd.Valor("select count(*) from ggclipr where ggclipr_nom in ('Sin empresa', 'Repetido')"));
    }

    [Fact]
    public void Clientes_CampoDesconocidoEnPatchOFiltro_ParametrosIncorrectos()
    {
        int v_cliente = Cliente();

        // The ficha reports Rsocial_nom, yet a patch of it is refused.
        Assert.Throws<ParametrosIncorrectosException>(() => p_bd.Caso<IClientesActualiza>().Ejecuta("G1", "E1", v_cliente, Patch("/rsocial_nom", "x")));
        // A bad field nested in Todas is refused even beside a valid one.
        Assert.Throws<ParametrosIncorrectosException>(() => p_bd.Caso<IClientesDameLista>().Ejecuta("G1", "E1", new() { Todas = [Filtro("web", "web"), Filtro("nada", 1)] }, null!, null, null));
        // Ordering by an unknown field is refused as well.
        Assert.Throws<ParametrosIncorrectosException>(() => p_bd.Caso<IClientesDameContactos>().Ejecuta("G1", v_cliente, null, new() { Campos = [new() { Campo = "nada" }] }, null, null));
    }
}
