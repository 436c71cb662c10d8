// Replacement of the maker's Dalrazo.CasosDeUso library (not served by any registry): the attribute
// that marks a use case, the scan that registers the marked classes, and the use cases' exceptions.
using System.Reflection;
using Microsoft.Extensions.DependencyInjection;

namespace Dalrazo.CasosDeUso.Atributos
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CasoDeUsoAttribute(Type p_interfaz, ServiceLifetime p_ciclo) : Attribute
    {
        public Type Interfaz { get; } = p_interfaz;
        public ServiceLifetime Ciclo { get; } = p_ciclo;
    }

    public static class RegistroDeCasosDeUso
    {
        /// <summary>Registra cada clase marcada con [CasoDeUso] del ensamblado bajo su interfaz y ciclo de vida.</summary>
        public static IServiceCollection IncluyeCasosDeUso(this IServiceCollection p_servicios, Assembly p_ensamblado)
        {
            foreach (Type v_tipo in p_ensamblado.GetTypes())
                foreach (CasoDeUsoAttribute v_atributo in v_tipo.GetCustomAttributes<CasoDeUsoAttribute>())
                    p_servicios.Add(new ServiceDescriptor(v_atributo.Interfaz, v_tipo, v_atributo.Ciclo));
            return p_servicios;
        }
    }
}

namespace Dalrazo.CasosDeUso.Excepciones
{
    public class NoExisteException : Exception
    {
        public NoExisteException() { }
        public NoExisteException(string p_mensaje) : base(p_mensaje) { }
    }

    public class NoPermitidoException : Exception
    {
        public NoPermitidoException() { }
        public NoPermitidoException(string p_mensaje) : base(p_mensaje) { }
    }

    public class ParametrosIncorrectosException : Exception
    {
        public ParametrosIncorrectosException() { }
        public ParametrosIncorrectosException(string p_mensaje) : base(p_mensaje) { }
    }
}
