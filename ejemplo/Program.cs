// La parte del host: construye el módulo y ejecuta un caso de uso.
// Uso: dotnet run --project ejemplo -- <CasoDeUso> '<array JSON con los argumentos de Ejecuta>'
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using Dalrazo.Inyecciones;
using Dalrazo.Salesforce.Api.CasosDeUso;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;

// Web defaults make property names camelCase and matching case-insensitive, and the converter
// reads and writes enums by name while also accepting numbers on read; both the arguments and the
// result use these options.
JsonSerializerOptions opciones = new(JsonSerializerDefaults.Web) { WriteIndented = true, Converters = { new JsonStringEnumConverter() } };
try
{
    if (args.Length < 1) throw new ArgumentException("Uso: <CasoDeUso> '<array JSON>'");
    // Matches the interface name exactly, e.g. ClientesCrea finds IClientesCrea; two interfaces of
    // that name in the assembly make SingleOrDefault throw.
    Type interfaz = typeof(Modulo).Assembly.GetTypes().SingleOrDefault(t => t.IsInterface && t.Name == "I" + args[0])
        ?? throw new ArgumentException($"No existe el caso de uso {args[0]}.");
    MethodInfo metodo = interfaz.GetMethod("Ejecuta")!;
    JsonElement[] argumentos = JsonSerializer.Deserialize<JsonElement[]>(args.Length > 1 ? args[1] : "[]")!;
    ParameterInfo[] parametros = metodo.GetParameters();
    // Arguments are positional, so optional and nullable parameters still need an explicit null in
    // the array.
    if (argumentos.Length != parametros.Length)
        throw new ArgumentException($"{args[0]} espera {parametros.Length} argumentos: {string.Join(", ", parametros.Select(p => p.Name))}.");
    // A JSON null for a non-nullable value type such as int throws JsonException.
    object?[] valores = parametros.Select((p, i) => argumentos[i].Deserialize(p.ParameterType, opciones)).ToArray();

    using IHost host = Anfitrion.Construye(new Modulo(), []);
    using IServiceScope ambito = host.Services.CreateScope();
    // Resolved inside a scope; any exception thrown by Ejecuta arrives wrapped in
    // TargetInvocationException.
    object? resultado = metodo.Invoke(ambito.ServiceProvider.GetRequiredService(interfaz), valores);
    if (resultado is Task tarea)
    {
        await tarea;
        // For Task<T> the value is read through Result by reflection, since T is known only at run
        // time.
        resultado = metodo.ReturnType.IsGenericType ? tarea.GetType().GetProperty("Result")!.GetValue(tarea) : null;
    }
    Console.WriteLine(metodo.ReturnType == typeof(void) || metodo.ReturnType == typeof(Task) ? "ok" : JsonSerializer.Serialize(resultado, opciones));
    return 0;
}
catch (Exception excepcion)
{
    // Unwraps one level of TargetInvocationException so that the use case's own message is shown.
    Exception e = excepcion is TargetInvocationException { InnerException: { } interna } ? interna : excepcion;
    Console.Error.WriteLine($"{e.GetType().Name}: {e.Message}");
    return 1;
}
