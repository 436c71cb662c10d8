/*
 * Reads, creates and patches the addresses of one business name (razón social) in rsocdir. The
 * rows are keyed by rsocial_cod alone or together with rsocdir_cod. The column list, the insert
 * SQL and the patchable fields all come from Direcciones, so this class only adds the keys. The
 * two checks report whether the rsocial row or the rsocdir row exists.
 */
using Dalrazo.Bd.Servicios;
using Condicion = Dalrazo.Filtros.Condicion;
using Ordenacion = Dalrazo.Filtros.Ordenacion;
using Dalrazo.Jsons.Modelos;
using Dalrazo.Salesforce.Api.Repositorios.Abstracciones;
using static Dalrazo.Salesforce.Api.Repositorios.Abstracciones.IRepositorioDeRsocial;

namespace Dalrazo.Salesforce.Api.Repositorios;

/// <summary>Las direcciones de una razón social: todas sus filas de rsocdir, también las de sus clientes y proveedores, con el SQL de <see cref="Direcciones"/>.</summary>
public class RepositorioDeRsocial(UnidadDeTrabajo p_unidadDeTrabajo) : Repositorio(p_unidadDeTrabajo), IRepositorioDeRsocial
{
    /// <summary>
    /// The key conditions are shared by the checks, the reads and the patch.
    /// </summary>
    private const string Clave = "rsocial_cod = @p_rsocial_cod";
    private const string ClaveDireccion = Clave + " and rsocdir_cod = @p_rsocdir_cod";
    private static readonly string Select = $"select {Direcciones.Columnas} from rsocdir";

    public VerificacionRsocial VerificaRsocial(string p_rsocial_cod) =>
        Existe($"select 1 from rsocial where {Clave}", new { p_rsocial_cod }) ? VerificacionRsocial.Existe : VerificacionRsocial.NoExiste;

    public VerificacionRsocdir VerificaRsocdir(string p_rsocial_cod, string p_rsocdir_cod) =>
        Existe($"select 1 from rsocdir where {ClaveDireccion}", new { p_rsocial_cod, p_rsocdir_cod }) ? VerificacionRsocdir.Existe : VerificacionRsocdir.NoExiste;

    /// <summary>
    /// The insert SQL is Direcciones.Crea, with a Direcciones.Nueva record as its parameters; the
    /// string it returns comes back from Valor.
    /// </summary>
    public string CreaDireccion(string p_rsocial_cod, string p_sf_rsocdir, string p_rscodir_nom, string p_dir, string p_cod_postal, string p_iso_cod, string p_provi_cod, string p_poblac_cod, string p_poblac_nom, string p_telefonos, string p_telefax, string p_e_mail, string p_ggmenvio_cod) =>
        Valor<string>(Direcciones.Crea, new Direcciones.Nueva(p_rsocial_cod, p_sf_rsocdir, p_rscodir_nom, p_dir, p_cod_postal, p_iso_cod, p_provi_cod, p_poblac_cod, p_poblac_nom, p_telefonos, p_telefax, p_e_mail, p_ggmenvio_cod));

    /// <summary>
    /// FirstOrDefault gives the default when the address does not exist.
    /// </summary>
    public Direccion DameDireccion(string p_rsocial_cod, string p_rsocdir_cod) =>
        Dame<Direccion>($"{Select} where {ClaveDireccion}", new { p_rsocial_cod, p_rsocdir_cod }).FirstOrDefault();

    /// <summary>
    /// Lists every address of the business name, passing "rsocdir_cod" as the ordering argument.
    /// </summary>
    public IEnumerable<Direccion> DameDirecciones(string p_rsocial_cod, Condicion? p_filtros, Ordenacion? p_orden, int? p_pagina, int? p_elementos) =>
        Lista<Direccion>(Select, Clave, new { p_rsocial_cod }, Direcciones.Campos, p_filtros, p_orden, "rsocdir_cod", p_pagina, p_elementos);

    /// <summary>
    /// Only the fields in Direcciones.Campos are passed as patchable, and the patch is applied to
    /// the single row matched by ClaveDireccion.
    /// </summary>
    public void ActualizaDireccion(string p_rsocial_cod, string p_rsocdir_cod, JsonPatchOperacion[]? p_peticion) =>
        Actualiza("rsocdir", Direcciones.Campos, p_peticion, ClaveDireccion, new { p_rsocial_cod, p_rsocdir_cod });
}
