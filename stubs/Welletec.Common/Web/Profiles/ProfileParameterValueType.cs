// Stand-in for the maker's Welletec.Common type of a profile parameter's value, which no registry
// serves. The value itself is always text; the type says how to read it. Int and Integer are two
// distinct integer types: a reader finds a parameter only under the type its writer gave it. The
// binary type is named both Binary and Bytes (one value): no reader tests it.
namespace Welletec.Common.Web.Profiles;

/// <summary>How the text of a profile parameter is read (a number on the wire).</summary>
public enum ProfileParameterValueType
{
    /// <summary>The text itself.</summary>
    String = 0,
    /// <summary>A decimal integer ("1").</summary>
    Int = 1,
    /// <summary>Bytes in Base64.</summary>
    Binary = 2,
    Bytes = Binary,
    /// <summary>A decimal integer ("1"), a type of its own beside <see cref="Int"/>.</summary>
    Integer = 3,
}
