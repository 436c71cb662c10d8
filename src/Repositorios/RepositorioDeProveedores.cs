/*
 * Serves suppliers as the ggclipr rows of type "P" by passing that letter to RepositorioDeGgclipr,
 * together with a map from each address code to a Direccion.TipoDireccion value. Almost every
 * method forwards to a base method: contacts, addresses, the record and the list all come from
 * there. The checks turn a boolean into this interface's enums through Verificacion. The company
 * check and the free Salesforce code check reuse the SQL exposed by RepositorioDeValidaciones.
 */
using Dalrazo.Bd.Servicios;
using Condicion = Dalrazo.Filtros.Condicion;
using Ordenacion = Dalrazo.Filtros.Ordenacion;
using Dalrazo.Jsons.Modelos;
using Dalrazo.Salesforce.Api.Repositorios.Abstracciones;
using static Dalrazo.Salesforce.Api.Repositorios.Abstracciones.IRepositorioDeProveedores;

namespace Dalrazo.Salesforce.Api.Repositorios;

/// <summary>Los proveedores: ggclipr con clipr P; contactos y creación, actualización y borrado de direcciones en <see cref="RepositorioDeGgclipr"/>.</summary>
public class RepositorioDeProveedores(UnidadDeTrabajo p_unidadDeTrabajo) : RepositorioDeGgclipr(p_unidadDeTrabajo, "P", new Dictionary<string, Enum>
{
    ["PE"] = Direccion.TipoDireccion.Envio,
    ["PH"] = Direccion.TipoDireccion.Habitual,
    ["PEH"] = Direccion.TipoDireccion.EnvioHabitual,
    ["PEF"] = Direccion.TipoDireccion.EnvioFiscal,
    ["PF"] = Direccion.TipoDireccion.Fiscal
}), IRepositorioDeProveedores
{
    // true maps to Ok and false maps to NoExiste.
    private static VerificacionDatos Verificacion(bool p_existe) => p_existe ? VerificacionDatos.Ok : VerificacionDatos.NoExiste;

    // Runs the shared company query from RepositorioDeValidaciones with the group and company
    // codes.
    public VerificacionDatos VerificaEmpresa(string p_empgrupo_cod, string p_emp_cod) => Verificacion(Existe(RepositorioDeValidaciones.Empresa, new { p_empgrupo_cod, p_emp_cod }));

    // Delegates the supplier existence check to the base Verifica.
    public VerificacionDatos VerificaProveedor(string p_empgrupo_cod, int p_ggclipr_cod) => Verificacion(Verifica(p_empgrupo_cod, p_ggclipr_cod));

    public VerificacionDatos VerificaContacto(string p_contactip_cod) => Verificacion(VerificaTipoContacto(p_contactip_cod));

    // A contact is identified by supplier, contact type and name together.
    public VerificacionDatos VerificaContactoProveedor(string p_empgrupo_cod, int p_ggclipr_cod, string p_contactip_cod, string p_nombre) =>
        Verificacion(VerificaContactoDe(p_empgrupo_cod, p_ggclipr_cod, p_contactip_cod, p_nombre));

    // The sense is inverted here: an existing code gives YaExiste, and Ok means the code is still
    // free. p_tabla chooses the column through CodigoSf, which throws
    // ParametrosIncorrectosException for any value other than GGCLIPR, REVISION or OFERTA.
    public VerificacionCodigoSf VerificaCodigoSf(string p_empgrupo_cod, string p_emp_cod, string p_codigo_sf, string p_tabla) =>
        Existe(RepositorioDeValidaciones.CodigoSf(p_tabla), new { p_empgrupo_cod, p_emp_cod, p_sf_cod = p_codigo_sf }) ? VerificacionCodigoSf.YaExiste : VerificacionCodigoSf.Ok;

    // Forwards every argument, in the same order, to the base Crea and returns the int that Crea
    // produces.
    public int CreaProveedor(string p_empgrupo_cod, string p_emp_cod, string p_sf_ggclipr, string p_ggclipr_nom, string p_rsocial_cod, string p_web, string p_portes_pd, string p_albval_sn, string p_detaliva_sn, int p_tipfactalb, int p_gvfacnivel_cod, int? p_n_copfactu, int? p_n_copfaccli, DateTime? p_f_alta, DateTime? p_f_baja, string p_ncodprove, string p_ggmenvio_cod, string p_ggvehiculo_cod, string p_monedas_cod, string p_ggestado_cod, int? p_central_cod, string p_gatariftip_def, string p_idiomas_cod, int? p_gvagente_cod, int p_ggclipr_fac, string p_gaunitip_pr, string p_factutipo_cod, string p_ggalbtip_cod, string p_ggfacagrup_cod, string p_modo_firma_fact, string p_rsocial_nom, IDictionary<string, string> p_ggcliclasi, IDictionary<string, string> p_ggcliprobs) =>
        Crea(p_empgrupo_cod, p_emp_cod, p_sf_ggclipr, p_ggclipr_nom, p_rsocial_cod, p_web, p_portes_pd, p_albval_sn, p_detaliva_sn, p_tipfactalb, p_gvfacnivel_cod, p_n_copfactu, p_n_copfaccli, p_f_alta, p_f_baja, p_ncodprove, p_ggmenvio_cod, p_ggvehiculo_cod, p_monedas_cod, p_ggestado_cod, p_central_cod, p_gatariftip_def, p_idiomas_cod, p_gvagente_cod, p_ggclipr_fac, p_gaunitip_pr, p_factutipo_cod, p_ggalbtip_cod, p_ggfacagrup_cod, p_modo_firma_fact, p_rsocial_nom, p_ggcliclasi, p_ggcliprobs);

    // Only the group code and supplier code reach ActualizaFicha.
    public void ActualizaProveedor(string p_empgrupo_cod, string p_emp_cod, int p_ggclipr_cod, JsonPatchOperacion[] p_peticion) => ActualizaFicha(p_empgrupo_cod, p_ggclipr_cod, p_peticion);

    public Proveedor DameProveedor(string p_empgrupo_cod, string p_emp_cod, int p_ggclipr_cod) => DameFicha<Proveedor>(p_empgrupo_cod, p_ggclipr_cod);

    public IEnumerable<Proveedor> DameProveedores(string p_empgrupo_cod, string p_emp_cod, Condicion p_filtros, Ordenacion p_orden, int? p_pagina, int? p_elementos) =>
        DameLista<Proveedor>(p_empgrupo_cod, p_emp_cod, p_filtros, p_orden, p_pagina, p_elementos);

    public Contacto DameContacto(string p_empgrupo_cod, int p_ggclipr_cod, string p_contactip_cod, string p_nombre) => DameContacto<Contacto>(p_empgrupo_cod, p_ggclipr_cod, p_contactip_cod, p_nombre);

    public IEnumerable<Contacto> DameContactos(string p_empgrupo_cod, int p_ggclipr_cod, Condicion p_filtros, Ordenacion p_orden, int? p_pagina, int? p_elementos) =>
        DameContactos<Contacto>(p_empgrupo_cod, p_ggclipr_cod, p_filtros, p_orden, p_pagina, p_elementos);

    // The address is selected by its TipoDireccion value, which the constructor map ties to the
    // address codes.
    public Direccion DameDireccion(string p_empgrupo_cod, int p_ggclipr_cod, Direccion.TipoDireccion p_tipo) => DameDireccion<Direccion>(p_empgrupo_cod, p_ggclipr_cod, p_tipo);

    public IEnumerable<Direccion> DameDirecciones(string p_empgrupo_cod, int p_ggclipr_cod, Condicion p_filtros, Ordenacion p_orden, int? p_pagina, int? p_elementos) =>
        DameDirecciones<Direccion>(p_empgrupo_cod, p_ggclipr_cod, p_filtros, p_orden, p_pagina, p_elementos);
}
