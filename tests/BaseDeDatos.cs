/*
 * Gives each run its own PostgreSQL database: the constructor creates it on the server named by
 * ConnectionStrings__Bd, loads the schema and example master data, and builds the module host
 * against it, and Dispose drops it. xUnit makes one instance for the "Bd" collection, so every
 * test class in it shares the same rows.
 */
using Dalrazo.Inyecciones;
using Dalrazo.Salesforce.Api.CasosDeUso;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Npgsql;

namespace Pruebas;

/// <summary>Una base de datos nueva por ejecución, con el esquema y los datos maestros, y el host compuesto como en ejemplo/.</summary>
public sealed class BaseDeDatos : IDisposable
{
    private readonly string servidor;
    /// <summary>
    /// The "N" format has no hyphens, so the name works unquoted in create and drop database.
    /// </summary>
    private readonly string nombre = "pruebas_" + Guid.NewGuid().ToString("N");
    private readonly IHost host;

    public BaseDeDatos()
    {
        servidor = Environment.GetEnvironmentVariable("ConnectionStrings__Bd")
            ?? "Host=127.0.0.1;Port=5432;Database=backend;Username=backend;Password=backend";
        Sql(servidor, $"create database {nombre}");
        // With pooling off, disposed connections close instead of idling on the test database.
        Cadena = new NpgsqlConnectionStringBuilder(servidor) { Database = nombre, Pooling = false }.ConnectionString;
        // Four levels up from the app's base folder is the folder holding src/ and ejemplo/.
        string v_raiz = Path.Combine(AppContext.BaseDirectory, "../../../..");
        Sql(Cadena, File.ReadAllText(Path.Combine(v_raiz, "src/Repositorios/Esquema.sql")) + File.ReadAllText(Path.Combine(v_raiz, "ejemplo/datos.sql")));
        // This ConnectionStrings:Bd overrides the configured one, so the unit of work and the EF
        // contexts use this database.
        host = Anfitrion.Construye(new Modulo(), [], new Dictionary<string, string?> { ["ConnectionStrings:Bd"] = Cadena, ["Salesforce:Evento"] = "SALESFORCE" });
    }

    public string Cadena { get; }

    /// <summary>El caso de uso T, resuelto en un ámbito nuevo del contenedor.</summary>
    public T Caso<T>() where T : notnull => host.Services.CreateScope().ServiceProvider.GetRequiredService<T>();

    public void Sql(string p_sql) => Sql(Cadena, p_sql);

    public object? Valor(string p_sql)
    {
        using NpgsqlConnection v_conexion = new(Cadena);
        v_conexion.Open();
        return new NpgsqlCommand(p_sql, v_conexion).ExecuteScalar();
    }

    private static void Sql(string p_cadena, string p_sql)
    {
        using NpgsqlConnection v_conexion = new(p_cadena);
        v_conexion.Open();
        new NpgsqlCommand(p_sql, v_conexion).ExecuteNonQuery();
    }

    public void Dispose()
    {
        host.Dispose();
        Sql(servidor, $"drop database if exists {nombre} with (force)");
    }
}

[CollectionDefinition("Bd")]
public class ColeccionBd : ICollectionFixture<BaseDeDatos> { }
