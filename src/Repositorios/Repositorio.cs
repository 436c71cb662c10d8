using System.Reflection;
using System.Text.Json;
using Dalrazo.Bd.Servicios;
using Dalrazo.CasosDeUso.Excepciones;
using Dalrazo.Filtros;
using Dalrazo.Jsons.Modelos;
using Dalrazo.Utilidades;
using Dapper;

namespace Dalrazo.Salesforce.Api.Repositorios;

/// <summary>Base de los repositorios: SQL con parámetros sobre la conexión y la transacción de la unidad de trabajo, y la traducción de JSON Patch, filtros, orden y páginas.</summary>
public abstract class Repositorio(UnidadDeTrabajo p_unidadDeTrabajo)
{
    protected int Ejecuta(string p_sql, object? p_parametros = null) =>
        p_unidadDeTrabajo.Conexion!.Execute(p_sql, p_parametros, p_unidadDeTrabajo.Transaccion);

    protected T Valor<T>(string p_sql, object? p_parametros = null) =>
        p_unidadDeTrabajo.Conexion!.ExecuteScalar<T>(p_sql, p_parametros, p_unidadDeTrabajo.Transaccion)!;

    protected bool Existe(string p_sql, object? p_parametros = null) => Valor<bool>($"select exists ({p_sql})", p_parametros);

    /// <summary>Las filas de la consulta, cada una leída en un registro T por los nombres de su constructor.</summary>
    protected T[] Dame<T>(string p_sql, object? p_parametros = null) =>
        p_unidadDeTrabajo.Conexion!.Query(p_sql, p_parametros, p_unidadDeTrabajo.Transaccion)
            .Select(f => (T)Lee(typeof(T), (IDictionary<string, object>)f)!).ToArray();

    /// <summary>La consulta de lista: condiciones de la clave y del filtro, orden (por defecto el de la clave) y página.</summary>
    protected T[] Lista<T>(string p_select, string p_donde, object p_clave, string[] p_campos, Condicion? p_filtros, Ordenacion? p_orden, string p_ordenClave, int? p_pagina, int? p_elementos)
    {
        DynamicParameters v_parametros = new(p_clave);
        string v_filtro = p_filtros == null ? "" : " and " + Filtro(p_filtros, p_campos, v_parametros);
        string v_orden = p_orden?.Campos.Count > 0
            ? string.Join(", ", p_orden.Campos.Select(c => Columna(c.Campo, p_campos) + (c.Direccion == Direccion.Descendente ? " desc" : "")))
            : p_ordenClave;
        string v_pagina = p_elementos == null ? "" : $" limit {p_elementos.Value} offset {((p_pagina ?? 1) - 1) * p_elementos.Value}";
        return Dame<T>($"{p_select} where {p_donde}{v_filtro} order by {v_orden}{v_pagina}", v_parametros);
    }

    /// <summary>Aplica la petición JSON Patch a la fila de la tabla que cumple p_donde; NoExisteException si no hay fila.</summary>
    protected void Actualiza(string p_tabla, string[] p_campos, JsonPatchOperacion[]? p_peticion, string p_donde, object p_clave)
    {
        if (p_peticion == null || p_peticion.Length == 0) return;
        Dictionary<string, object?> v_valores = [];
        foreach (JsonPatchOperacion v_operacion in p_peticion)
            v_valores[Columna(v_operacion.Path.TrimStart('/'), p_campos)] = v_operacion.Op.ToLowerInvariant() switch
            {
                "replace" or "add" => v_operacion.Value,
                "remove" => null,
                _ => throw new ParametrosIncorrectosException($"Operación no admitida: {v_operacion.Op}.")
            };
        string v_columnas = string.Join(", ", v_valores.Keys);
        DynamicParameters v_parametros = new(p_clave);
        v_parametros.Add("v_patch", JsonSerializer.Serialize(v_valores));
        if (Ejecuta($"update {p_tabla} set ({v_columnas}) = (select {v_columnas} from jsonb_populate_record(null::{p_tabla}, @v_patch::jsonb)) where {p_donde}", v_parametros) == 0)
            throw new NoExisteException();
    }

    /// <summary>El diccionario como texto JSON para una columna jsonb.</summary>
    protected static string? Json(object? p_valor) => p_valor == null ? null : JsonSerializer.Serialize(p_valor);

    /// <summary>La columna del campo, de la lista fija; ParametrosIncorrectosException si no está.</summary>
    protected static string Columna(string p_campo, string[] p_campos) =>
        p_campos.FirstOrDefault(c => string.Equals(c, p_campo, StringComparison.OrdinalIgnoreCase))
            ?? throw new ParametrosIncorrectosException($"Campo desconocido: {p_campo}.");

    private static string Filtro(Condicion p_condicion, string[] p_campos, DynamicParameters p_parametros)
    {
        if (p_condicion.Todas != null || p_condicion.Alguna != null)
        {
            List<Condicion> v_lista = p_condicion.Todas ?? p_condicion.Alguna!;
            if (v_lista.Count == 0) return "true";
            return "(" + string.Join(p_condicion.Todas != null ? " and " : " or ", v_lista.Select(c => Filtro(c, p_campos, p_parametros))) + ")";
        }
        string v_columna = Columna(p_condicion.Campo ?? "", p_campos);
        string v_nombre = "f" + p_parametros.ParameterNames.Count();
        p_parametros.Add(v_nombre, Valor(p_condicion.Valor));
        return p_condicion.Operador switch
        {
            Operador.Igual => $"{v_columna} = @{v_nombre}",
            Operador.Distinto => $"{v_columna} <> @{v_nombre}",
            Operador.Menor => $"{v_columna} < @{v_nombre}",
            Operador.MenorIgual => $"{v_columna} <= @{v_nombre}",
            Operador.Mayor => $"{v_columna} > @{v_nombre}",
            Operador.MayorIgual => $"{v_columna} >= @{v_nombre}",
            Operador.Contiene => $"{v_columna}::text ilike '%' || @{v_nombre}::text || '%'",
            _ => throw new ParametrosIncorrectosException()
        };
    }

    /// <summary>El valor de un filtro como lo da el JSON (número, fecha, texto o lógico) o tal cual.</summary>
    private static object? Valor(object? p_valor) => p_valor is not JsonElement v_json ? p_valor : v_json.ValueKind switch
    {
        JsonValueKind.Number => v_json.GetDecimal(),
        JsonValueKind.True or JsonValueKind.False => v_json.GetBoolean(),
        JsonValueKind.String when v_json.TryGetDateTime(out DateTime v_fecha) => v_fecha,
        JsonValueKind.String => v_json.GetString(),
        JsonValueKind.Null => null,
        _ => throw new ParametrosIncorrectosException()
    };

    /// <summary>Construye un registro del tipo dado con las columnas de la fila que llevan el nombre de sus parámetros; un registro anidado se lee de la misma fila y es null si todas sus columnas lo son.</summary>
    private static object? Lee(Type p_tipo, IDictionary<string, object> p_fila)
    {
        ParameterInfo[] v_parametros = p_tipo.GetConstructors().OrderByDescending(c => c.GetParameters().Length).First().GetParameters();
        bool v_algo = false;
        object?[] v_valores = v_parametros.Select(p =>
        {
            Type v_destino = Nullable.GetUnderlyingType(p.ParameterType) ?? p.ParameterType;
            if (v_destino.IsClass && v_destino != typeof(string) && !v_destino.IsArray && !v_destino.IsInterface)
            {
                object? v_anidado = Lee(v_destino, p_fila);
                v_algo |= v_anidado != null;
                return v_anidado;
            }
            object? v_valor = p_fila.FirstOrDefault(c => string.Equals(c.Key, p.Name, StringComparison.OrdinalIgnoreCase)).Value;
            if (v_valor == null || v_valor is DBNull) return null;
            v_algo = true;
            if (v_destino.IsEnum)
                return Enum.GetValues(v_destino).Cast<Enum>().First(e => e.ValorEnum() == v_valor.ToString() || e.ToString() == v_valor.ToString());
            if (v_destino.IsInterface) return JsonSerializer.Deserialize((string)v_valor, typeof(Dictionary<,>).MakeGenericType(v_destino.GetGenericArguments()));
            return Convert.ChangeType(v_valor, v_destino);
        }).ToArray();
        return v_algo ? Activator.CreateInstance(p_tipo, v_valores) : null;
    }
}
