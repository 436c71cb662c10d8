// Replacement of the maker's Dalrazo.Inyecciones library (not served by any registry): the module
// contract that the host loads, the option providers a module configures itself through, and the
// host composition that the maker's framework does (used by ejemplo/ and tests/).
using System.Reflection;
using Dalrazo.Bd.Servicios;
using Dalrazo.CasosDeUso.Atributos;
using Dalrazo.Inyecciones.Configuraciones;
using Dalrazo.Inyecciones.Modelos;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;

namespace Dalrazo.Inyecciones.Modelos
{
    public interface IModulo
    {
        void ConfiguraServicios(ProveedorDeOpcionesDeInyeccion p_opciones, IConfiguration p_configuracion, string p_entorno);
        void ConfiguraAplicacion(ProveedorDeOpcionesDeConfiguracion p_opciones, IHostEnvironment p_entorno);
    }
}

namespace Dalrazo.Inyecciones.Configuraciones
{
    public class ProveedorDeOpcionesDeInyeccion(IServiceCollection p_servicios, IConfiguration p_configuracion)
    {
        public OpcionesEF EF() => new(p_servicios, p_configuracion);
        public OpcionesServicios Servicios() => new(p_servicios);
    }

    public class OpcionesEF(IServiceCollection p_servicios, IConfiguration p_configuracion)
    {
        /// <summary>Registra el contexto sobre la cadena de conexión ConnectionStrings:Bd.</summary>
        public OpcionesEF Incluye<TContexto>() where TContexto : DbContext
        {
            p_servicios.AddDbContext<TContexto>(o => o.UseNpgsql(p_configuracion.GetConnectionString("Bd")));
            return this;
        }
    }

    public class OpcionesServicios(IServiceCollection p_servicios)
    {
        public OpcionesServicios IncluyeScoped<TServicio, TImplementacion>() where TServicio : class where TImplementacion : class, TServicio
        {
            p_servicios.AddScoped<TServicio, TImplementacion>();
            return this;
        }

        /// <summary>Enlaza las opciones TOpciones a la sección de configuración dada.</summary>
        public OpcionesServicios IncluyeOpciones<TOpciones>(IConfiguration p_seccion) where TOpciones : class
        {
            p_servicios.Configure<TOpciones>(p_seccion);
            return this;
        }
    }

    public class ProveedorDeOpcionesDeConfiguracion(IServiceProvider p_servicios)
    {
        public IServiceProvider Servicios { get; } = p_servicios;
    }
}

namespace Dalrazo.Inyecciones
{
    public static class Anfitrion
    {
        /// <summary>Construye el host de un módulo: configuración, unidad de trabajo, casos de uso y servicios del módulo.</summary>
        public static IHost Construye(IModulo p_modulo, string[] p_args, IDictionary<string, string?>? p_valores = null)
        {
            HostApplicationBuilder v_constructor = Host.CreateApplicationBuilder(new HostApplicationBuilderSettings
            {
                Args = p_args,
                ContentRootPath = AppContext.BaseDirectory,
            });
            if (p_valores != null) v_constructor.Configuration.AddInMemoryCollection(p_valores);
            v_constructor.Services.AddScoped<UnidadDeTrabajo>();
            v_constructor.Services.AddScoped<IUnidadDeTrabajo>(s => s.GetRequiredService<UnidadDeTrabajo>());
            v_constructor.Services.IncluyeCasosDeUso(p_modulo.GetType().Assembly);
            p_modulo.ConfiguraServicios(new ProveedorDeOpcionesDeInyeccion(v_constructor.Services, v_constructor.Configuration),
                v_constructor.Configuration, v_constructor.Environment.EnvironmentName);
            IHost v_host = v_constructor.Build();
            p_modulo.ConfiguraAplicacion(new ProveedorDeOpcionesDeConfiguracion(v_host.Services), v_host.Services.GetRequiredService<IHostEnvironment>());
            return v_host;
        }
    }
}
