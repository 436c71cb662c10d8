/*
 * Checks that the integration use case returns only the pending rows of event SALESFORCE, the one
 * BaseDeDatos configures, in insertion order and marked Ok with a date, and that a second run
 * finds none.
 */
using Dalrazo.Salesforce.Api.CasosDeUso.Abstracciones.Integraciones;

namespace Pruebas;

[Collection("Bd")]
public class IntegracionesPruebas(BaseDeDatos p_bd)
{
    [Fact]
    public async Task IntegracionesCrea_IntegraLasPendientesDeSuEventoUnaVez()
    {
        p_bd.Sql("insert into integraciones (evento, observaciones) values ('SALESFORCE', 'uno'), ('OTRO', 'otro'), ('SALESFORCE', 'dos')");

        IIntegracionesCrea.Integracion[] v_resultado = await p_bd.Caso<IIntegracionesCrea>().Ejecuta();

        Assert.Equal(["uno", "dos"], v_resultado.Select(r => r.Observaciones));
        Assert.All(v_resultado, r => { Assert.Equal(IIntegracionesCrea.Integracion.IntegracionEstado.Ok, r.Estado); Assert.NotNull(r.Fecha); });
        // The OTRO row stays pending.
        Assert.Equal(1L, p_bd.Valor("select count(*) from integraciones where estado is null and evento = 'OTRO'"));
        Assert.Empty(await p_bd.Caso<IIntegracionesCrea>().Ejecuta());
    }
}
