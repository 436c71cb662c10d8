/*
 * An asynchronous call that takes no arguments and returns Integracion records, each with N_sec,
 * an Ok, Warning or Error state, and an optional date and notes.
 */
namespace Dalrazo.Salesforce.Api.CasosDeUso.Abstracciones.Integraciones;

public interface IIntegracionesCrea
{
    Task<Integracion[]> Ejecuta();

    public record Integracion(long N_sec, Integracion.IntegracionEstado Estado, DateTime? Fecha, string? Observaciones)
    {
        public enum IntegracionEstado { Ok, Warning, Error }
    }
}
