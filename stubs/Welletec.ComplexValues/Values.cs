// Stand-in for the maker's typed values of Welletec.ComplexValues (StringValue, TextValue,
// IntegerValue, DoubleValue, BooleanValue, DateTimeValue, BinaryValue, IdentifiersSetValue),
// which no registry serves. JSON "value" members: a string, a number, true/false, an ISO 8601
// date-time string, a Base64 string, an array of GUID strings; null for an empty value.
using System.Globalization;
using System.Text.Json.Nodes;

namespace Welletec.ComplexValues;

/// <summary>Single-line string value.</summary>
public class StringValue : ComplexValue
{
    public string? Value { get; set; }

    public override bool IsEmpty => string.IsNullOrEmpty(Value);

    public override string ToString(string? format, IFormatProvider? formatProvider) => Format(Value ?? string.Empty, format);

    protected override JsonNode? GetJsonValue() => Value;

    protected override void SetJsonValue(JsonNode? value) => Value = value?.GetValue<string>();

    /// <summary>Reads the JSON form {"value": "..."}.</summary>
    public static StringValue FromJson(string json)
    {
        var result = new StringValue();
        result.LoadJson(json);
        return result;
    }
}

/// <summary>Long (multi-line) text value.</summary>
public class TextValue : ComplexValue
{
    public string? Value { get; set; }

    public override bool IsEmpty => string.IsNullOrEmpty(Value);

    public override string ToString(string? format, IFormatProvider? formatProvider) => Format(Value ?? string.Empty, format);

    protected override JsonNode? GetJsonValue() => Value;

    protected override void SetJsonValue(JsonNode? value) => Value = value?.GetValue<string>();
}

/// <summary>Base of the numbers, which may carry a measurement unit.</summary>
public abstract class MeasuredValue : ComplexValue
{
    /// <summary>Identifier (GUID string) of the measurement unit, empty when none.</summary>
    public string MeasurementUnitId { get; set; } = string.Empty;

    public override JsonObject ToJson()
    {
        var json = base.ToJson();
        if (!string.IsNullOrEmpty(MeasurementUnitId))
            json["measurementUnitId"] = MeasurementUnitId;
        return json;
    }

    protected internal override void LoadJson(JsonObject? json)
    {
        base.LoadJson(json);
        MeasurementUnitId = json?["measurementUnitId"]?.GetValue<string>() ?? string.Empty;
    }
}

/// <summary>Integer value.</summary>
public class IntegerValue : MeasuredValue
{
    private int? _Value;

    public int Value { get => _Value ?? 0; set => _Value = value; }

    public override bool IsEmpty => _Value is null;

    public override string ToString(string? format, IFormatProvider? formatProvider) =>
        Format(_Value?.ToString(formatProvider) ?? string.Empty, format);

    protected override JsonNode? GetJsonValue() => _Value;

    protected override void SetJsonValue(JsonNode? value) => _Value = value?.GetValue<int>();
}

/// <summary>Floating-point value.</summary>
public class DoubleValue : MeasuredValue
{
    private double? _Value;

    public double Value { get => _Value ?? 0; set => _Value = value; }

    public override bool IsEmpty => _Value is null;

    public override string ToString(string? format, IFormatProvider? formatProvider) =>
        Format(_Value?.ToString(formatProvider) ?? string.Empty, format);

    protected override JsonNode? GetJsonValue() => _Value;

    protected override void SetJsonValue(JsonNode? value) => _Value = value?.GetValue<double>();
}

/// <summary>Logical value.</summary>
public class BooleanValue : ComplexValue
{
    private bool? _Value;

    public bool Value { get => _Value ?? false; set => _Value = value; }

    public override bool IsEmpty => _Value is null;

    public override string ToString(string? format, IFormatProvider? formatProvider) =>
        Format(_Value?.ToString() ?? string.Empty, format);

    protected override JsonNode? GetJsonValue() => _Value;

    protected override void SetJsonValue(JsonNode? value) => _Value = value?.GetValue<bool>();
}

/// <summary>Date and time value; its text is ISO 8601 ("yyyy-MM-ddTHH:mm:ss").</summary>
public class DateTimeValue : ComplexValue
{
    public DateTime? Value { get; set; }

    public override bool IsEmpty => Value is null;

    public override string ToString(string? format, IFormatProvider? formatProvider) =>
        Format(Value?.ToString("s", CultureInfo.InvariantCulture) ?? string.Empty, format);

    protected override JsonNode? GetJsonValue() => Value;

    protected override void SetJsonValue(JsonNode? value) => Value = value?.GetValue<DateTime>();
}

/// <summary>Binary value; its byte form is the bytes themselves and its text is Base64.</summary>
public class BinaryValue : ComplexValue
{
    public byte[] Value { get; set; } = [];

    public override bool IsEmpty => Value is not { Length: > 0 };

    public override string ToString(string? format, IFormatProvider? formatProvider) =>
        Format(Convert.ToBase64String(Value ?? []), format);

    public override byte[] ToByteArray() => Value ?? [];

    protected internal override void LoadBytes(byte[] data) => Value = data;

    protected override JsonNode? GetJsonValue() => IsEmpty ? null : Convert.ToBase64String(Value);

    protected override void SetJsonValue(JsonNode? value) =>
        Value = value is null ? [] : Convert.FromBase64String(value.GetValue<string>());
}

/// <summary>Set of identifiers; its text is the identifiers joined by ";".</summary>
public class IdentifiersSetValue : ComplexValue
{
    public HashSet<Guid> Value { get; set; } = [];

    public override bool IsEmpty => Value is not { Count: > 0 };

    public void Add(Guid id) => Value.Add(id);

    public override string ToString(string? format, IFormatProvider? formatProvider) =>
        Format(string.Join(";", Value ?? []), format);

    protected override JsonNode? GetJsonValue() => IsEmpty ? null : new JsonArray([.. Value.Select(item => (JsonNode?)item.ToString())]);

    protected override void SetJsonValue(JsonNode? value) =>
        Value = value is null ? [] : [.. value.AsArray().Select(item => Guid.Parse(item!.GetValue<string>()))];
}
