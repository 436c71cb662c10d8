namespace Dalrazo.Salesforce.Api.Repositorios;

/// <summary>El SQL de rsocdir que comparten las direcciones de razones sociales, clientes y proveedores.</summary>
internal static class Direcciones
{
    /// <summary>Una dirección nueva; las de un cliente o proveedor llevan además su grupo, su código y el código de su tipo.</summary>
    public record Nueva(string Rsocial_cod, string Sf_rsocdir, string Rscodir_nom, string Dir, string Cod_postal, string Iso_cod, string Provi_cod, string Poblac_cod, string Poblac_nom, string Telefonos, string Telefax, string E_mail, string Ggmenvio_cod, string Empgrupo_cod = null, int? Ggclipr_cod = null, string Tipo = null);

    /// <summary>Los campos de la dirección, para leerla, filtrar, ordenar y actualizar.</summary>
    public static readonly string[] Campos = ["rsocdir_cod", "sf_rsocdir", "rscodir_nom", "dir", "cod_postal", "iso_cod", "provi_cod", "poblac_cod", "poblac_nom", "telefonos", "telefax", "e_mail", "ggmenvio_cod"];

    public static readonly string Columnas = string.Join(", ", Campos);

    /// <summary>Inserta una <see cref="Nueva"/> con el número siguiente dentro de su razón social, como texto, y lo devuelve.</summary>
    public static readonly string Crea =
        $"insert into rsocdir (rsocial_cod, {Columnas}, empgrupo_cod, ggclipr_cod, tipo) " +
        $"select @rsocial_cod, (coalesce(max(rsocdir_cod::integer), 0) + 1)::text, {string.Join(", ", Campos[1..].Select(c => "@" + c))}, @empgrupo_cod, @ggclipr_cod, @tipo " +
        "from rsocdir where rsocial_cod = @rsocial_cod returning rsocdir_cod";
}
