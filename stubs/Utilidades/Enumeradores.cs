// Replacement of the maker's Dalrazo.Utilidades library (not served by any registry): the value
// that an enum member carries for storage.
using System.Reflection;
using System.Runtime.Serialization;

namespace Dalrazo.Utilidades;

public static class Enumeradores
{
    /// <summary>El valor de [EnumMember] del miembro, o su nombre.</summary>
    public static string ValorEnum(this Enum p_valor)
    {
        string v_nombre = p_valor.ToString();
        return p_valor.GetType().GetField(v_nombre)?.GetCustomAttribute<EnumMemberAttribute>()?.Value ?? v_nombre;
    }
}
