// Stand-in for the maker's Welletec.ComplexValues.ComplexValueFactory and ComplexValueConverter,
// which no registry serves. Each kind has one value class: the string kinds give StringValue,
// Text gives TextValue, Integer IntegerValue, Double and Measure DoubleValue, the logical kinds
// BooleanValue, the date and time kinds DateTimeValue, and every other kind (None, the blob-backed
// and reference-like kinds) BinaryValue.
using System.Text.Json.Nodes;

namespace Welletec.ComplexValues;

/// <summary>Creates typed values by kind.</summary>
public static class ComplexValueFactory
{
    /// <summary>An empty value of the class that holds the kind.</summary>
    public static ComplexValue CreateByType(ComplexValueType type) => type switch
    {
        ComplexValueType.String or ComplexValueType.MultilineString or ComplexValueType.BlobString or
            ComplexValueType.TemplatedString or ComplexValueType.Object or ComplexValueType.Calculated or
            ComplexValueType.DateInterval or ComplexValueType.TimeZone => new StringValue(),
        ComplexValueType.Text => new TextValue(),
        ComplexValueType.Integer => new IntegerValue(),
        ComplexValueType.Double or ComplexValueType.Measure => new DoubleValue(),
        ComplexValueType.Boolean or ComplexValueType.SystemBoolean => new BooleanValue(),
        ComplexValueType.DateTime or ComplexValueType.Date or ComplexValueType.Time => new DateTimeValue(),
        _ => new BinaryValue()
    };

    /// <summary>Reads a value of the kind from its JSON form (see ComplexValue.ToJson); throws on malformed JSON.</summary>
    public static ComplexValue CreateFromJson(ComplexValueType type, string json)
    {
        var result = CreateByType(type);
        result.LoadJson(json);
        return result;
    }

    /// <summary>Reads a value of the kind from its byte form (see ComplexValue.ToByteArray).</summary>
    public static ComplexValue CreateFromByteArray(ComplexValueType type, byte[] data)
    {
        var result = CreateByType(type);
        result.LoadBytes(data);
        return result;
    }
}

/// <summary>Converts values to the form sent in transfer objects.</summary>
public static class ComplexValueConverter
{
    /// <summary>The JSON form of the value, the same that CreateFromJson reads.</summary>
    public static JsonNode ToDto(ComplexValue value) => value.ToJson();
}
