// Replacement of the maker's Dalrazo.Filtros library (not served by any registry): the filter and
// the order that the list use cases hand to the repositories.
namespace Dalrazo.Filtros;

public enum Operador { Igual, Distinto, Menor, MenorIgual, Mayor, MayorIgual, Contiene }

/// <summary>Comparación de un campo con un valor, o lista de condiciones que deben cumplirse todas o alguna.</summary>
public class Condicion
{
    public string? Campo { get; set; }
    public Operador Operador { get; set; }
    public object? Valor { get; set; }
    public List<Condicion>? Todas { get; set; }
    public List<Condicion>? Alguna { get; set; }
}

public enum Direccion { Ascendente, Descendente }

public class CampoOrden
{
    public string Campo { get; set; } = "";
    public Direccion Direccion { get; set; }
}

public class Ordenacion
{
    public List<CampoOrden> Campos { get; set; } = [];
}
