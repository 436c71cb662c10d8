// Replacement of the maker's Dalrazo.Bd library (not served by any registry): the unit of work that
// the use cases run in, over one Npgsql connection and transaction that the repositories share.
using Microsoft.Extensions.Configuration;
using Npgsql;

namespace Dalrazo.Bd.Servicios;

public interface IUnidadDeTrabajo
{
    void Ejecuta(Action p_accion);
    T Ejecuta<T>(Func<T> p_funcion);
}

/// <summary>Unidad de trabajo de un ámbito: abre la conexión, inicia la transacción, confirma o deshace y cierra.</summary>
public sealed class UnidadDeTrabajo : IUnidadDeTrabajo
{
    private readonly string cadena;

    public UnidadDeTrabajo(IConfiguration p_configuracion)
    {
        cadena = p_configuracion.GetConnectionString("Bd") ?? throw new InvalidOperationException("Falta ConnectionStrings:Bd.");
    }

    public NpgsqlConnection? Conexion { get; private set; }
    public NpgsqlTransaction? Transaccion { get; private set; }

    public void Ejecuta(Action p_accion) => Ejecuta(() => { p_accion(); return 0; });

    public T Ejecuta<T>(Func<T> p_funcion)
    {
        if (Transaccion != null) return p_funcion();
        Conexion = new NpgsqlConnection(cadena);
        Conexion.Open();
        Transaccion = Conexion.BeginTransaction();
        try
        {
            T v_resultado = p_funcion();
            Transaccion.Commit();
            return v_resultado;
        }
        catch
        {
            Transaccion.Rollback();
            throw;
        }
        finally
        {
            Transaccion.Dispose();
            Transaccion = null;
            Conexion.Dispose();
            Conexion = null;
        }
    }
}
