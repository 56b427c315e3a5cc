// Stand-in for the maker's Welletec.Common type of a profile parameter's value, which no registry
// serves. The value itself is always text; the type says how to read it. Callers name the integer
// type both Int and Integer and the binary type both Binary and Bytes: each pair is one value.
namespace Welletec.Common.Web.Profiles;

/// <summary>How the text of a profile parameter is read (a number on the wire).</summary>
public enum ProfileParameterValueType
{
    /// <summary>The text itself.</summary>
    String = 0,
    /// <summary>A decimal integer ("1").</summary>
    Int = 1,
    Integer = Int,
    /// <summary>Bytes in Base64.</summary>
    Binary = 2,
    Bytes = Binary,
}
