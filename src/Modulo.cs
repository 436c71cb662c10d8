/*
 * Registers this module's dependencies with the injection options: the Contexto data context, the
 * integrator, the integrations repository, the Salesforce API repositories used by the address use
 * cases, and OpcionesSalesforce bound from configuration. ConfiguraServicios does all the
 * registration work, and ConfiguraAplicacion has an empty body.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Hosting;
using Dalrazo.Inyecciones.Configuraciones;
using Dalrazo.Inyecciones.Modelos;
using Dalrazo.Integraciones.Repositorios.Contextos;
using Dalrazo.Integraciones.Servicios;

namespace Dalrazo.Salesforce.Api.CasosDeUso;

public class Modulo : IModulo
{
    public void ConfiguraServicios(ProveedorDeOpcionesDeInyeccion p_opciones, IConfiguration p_configuracion, string p_entorno)
    {
        p_opciones.EF().Incluye<Contexto>();

        // Each IncluyeScoped call pairs one abstraction with the concrete class to be resolved for
        // it, so a use case that asks for IRepositorioDeRsocial receives a RepositorioDeRsocial.
        p_opciones.Servicios().IncluyeScoped<IIntegrador, Integrador>();
        p_opciones.Servicios().IncluyeScoped<Dalrazo.Integraciones.Repositorios.IRepositorioIntegraciones, Dalrazo.Integraciones.Repositorios.RepositorioIntegraciones>();
        p_opciones.Servicios().IncluyeScoped<Dalrazo.Salesforce.Api.Repositorios.Abstracciones.IRepositorioDeClientes, Dalrazo.Salesforce.Api.Repositorios.RepositorioDeClientes>();
        p_opciones.Servicios().IncluyeScoped<Dalrazo.Salesforce.Api.Repositorios.Abstracciones.IRepositorioDeValidaciones, Dalrazo.Salesforce.Api.Repositorios.RepositorioDeValidaciones>();
        p_opciones.Servicios().IncluyeScoped<Dalrazo.Salesforce.Api.Repositorios.Abstracciones.IRepositorioDeProveedores, Dalrazo.Salesforce.Api.Repositorios.RepositorioDeProveedores>();
        p_opciones.Servicios().IncluyeScoped<Dalrazo.Salesforce.Api.Repositorios.Abstracciones.IRepositorioDeOfertasVenta, Dalrazo.Salesforce.Api.Repositorios.RepositorioDeOfertasVenta>();
        p_opciones.Servicios().IncluyeScoped<Dalrazo.Salesforce.Api.Repositorios.Abstracciones.IRepositorioDeRsocial, Dalrazo.Salesforce.Api.Repositorios.RepositorioDeRsocial>();
        // GetSection never returns null, even when the key is absent, so this line itself does not
        // fail if the "Salesforce" section is missing from p_configuracion.
        p_opciones.Servicios().IncluyeOpciones<Dalrazo.Salesforce.Api.Integraciones.Configuracion.OpcionesSalesforce>(p_configuracion.GetSection("Salesforce"));
    }

    /// <summary>
    /// Leaves application configuration unchanged for this module.
    /// </summary>
    public void ConfiguraAplicacion(ProveedorDeOpcionesDeConfiguracion p_opciones, IHostEnvironment p_entorno)
    { }
}
