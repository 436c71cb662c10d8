/*
 * Runs an integration for a configured event name and converts each result the integrator returns
 * into the use case's own result type. The event name is read from the options once, when the
 * instance is built, and the same value is reused on every call; the constructor also traces that
 * value. Each result keeps its position and its number, date and remarks, and only its state is
 * translated to the use case's enum.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using Dalrazo.CasosDeUso.Atributos;
using Dalrazo.CasosDeUso.Excepciones;
using Dalrazo.Integraciones.Servicios;
using Dalrazo.Salesforce.Api.CasosDeUso.Abstracciones.Integraciones;
using Dalrazo.Salesforce.Api.Integraciones.Configuracion;
using System.Diagnostics;


namespace Dalrazo.Salesforce.Api.CasosDeUso.Integraciones
{
  /// <summary>
  /// Implementación de <see cref="IIntegracionesCrea"/>.
  /// </summary>
  [CasoDeUso(typeof(IIntegracionesCrea), ServiceLifetime.Scoped)]
  public class IntegracionesCrea : IIntegracionesCrea
  {
    private readonly OpcionesSalesforce opciones;
    private readonly IIntegrador integrador;

    public IntegracionesCrea(IOptions<OpcionesSalesforce> p_opciones, IIntegrador p_integrador)
    {
      opciones = p_opciones.Value;
      integrador = p_integrador ?? throw new ArgumentNullException(nameof(p_integrador));
      Trace.WriteLine($"${nameof(IntegracionesCrea)} - {nameof(OpcionesSalesforce)}.{nameof(OpcionesSalesforce.Evento)} = {opciones.Evento}");
    }

    public async Task<IIntegracionesCrea.Integracion[]> Ejecuta()
    {
      Trace.WriteLine($"{nameof(Ejecuta)}");
      // When the configured event is null, the name "SALESFORCE" is used instead.
      IIntegrador.Resultado[] v_resultado = await integrador.IntegraAsync(opciones.Evento ?? "SALESFORCE");
      return v_resultado.Select(p =>
      {
        // A state outside the three known values throws NotSupportedException, which propagates
        // out of ToArray and ends the whole conversion instead of skipping that one result.
        IIntegracionesCrea.Integracion.IntegracionEstado v_estado = p.Estado switch
        {
          IIntegrador.Estado.Ok => IIntegracionesCrea.Integracion.IntegracionEstado.Ok,
          IIntegrador.Estado.Warning => IIntegracionesCrea.Integracion.IntegracionEstado.Warning,
          IIntegrador.Estado.Error => IIntegracionesCrea.Integracion.IntegracionEstado.Error,
          _ => throw new NotSupportedException()
        };
        return new IIntegracionesCrea.Integracion(p.N_sec, v_estado, p.Fecha, p.Observaciones);
      }).ToArray();
    }
  }
}
