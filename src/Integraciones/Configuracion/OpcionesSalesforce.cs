/*
 * An options class with one settable Evento string, which is null until assigned.
 */
namespace Dalrazo.Salesforce.Api.Integraciones.Configuracion;

public class OpcionesSalesforce
{
    public string? Evento { get; set; }
}
