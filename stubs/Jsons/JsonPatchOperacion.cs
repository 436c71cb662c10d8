// Replacement of the maker's Dalrazo.Jsons library (not served by any registry): one JSON Patch
// operation (RFC 6902) as the update use cases receive it.
namespace Dalrazo.Jsons.Modelos;

public class JsonPatchOperacion
{
    public string Op { get; set; } = "";
    public string Path { get; set; } = "";
    public object? Value { get; set; }
}
