// Stand-in for the maker's Welletec.ComplexValues.ComplexValue base class, which no registry serves.
// A value has a JSON form {"value": ...} (numbers add "measurementUnitId" when they have a unit),
// a byte form (the UTF-8 text of that JSON; BinaryValue uses its raw bytes) and a text form.
// Formats of ToString(format, provider): "" or "G" the whole text, "S" the text on one line
// (line breaks become spaces), "S1" the first line only; a leading "P" (presentation, used by
// reports) changes nothing else.
using System.Globalization;
using System.Text;
using System.Text.Json.Nodes;

namespace Welletec.ComplexValues;

/// <summary>Typed attribute value.</summary>
public abstract class ComplexValue : IFormattable
{
    /// <summary>True when the value holds nothing.</summary>
    public abstract bool IsEmpty { get; }

    /// <summary>Text of the value in the given format ("", "G", "S", "S1", each optionally after "P").</summary>
    public abstract string ToString(string? format, IFormatProvider? formatProvider);

    public string ToString(string? format) => ToString(format, CultureInfo.CurrentCulture);

    public override string ToString() => ToString(null, CultureInfo.CurrentCulture);

    /// <summary>Byte form of the value; ComplexValueFactory.CreateFromByteArray reads it back.</summary>
    public virtual byte[] ToByteArray() => Encoding.UTF8.GetBytes(ToJson().ToJsonString());

    /// <summary>JSON form of the value; ComplexValueFactory.CreateFromJson reads it back.</summary>
    public virtual JsonObject ToJson() => new() { ["value"] = GetJsonValue() };

    /// <summary>The "value" member of the JSON form, null when empty.</summary>
    protected virtual JsonNode? GetJsonValue() => throw new NotSupportedException();

    /// <summary>Sets the value from the "value" member of the JSON form (null gives an empty value).</summary>
    protected virtual void SetJsonValue(JsonNode? value) => throw new NotSupportedException();

    /// <summary>Reads the JSON form; empty text and null give an empty value.</summary>
    protected internal virtual void LoadJson(JsonObject? json) => SetJsonValue(json?["value"]);

    internal void LoadJson(string? json) =>
        LoadJson(string.IsNullOrWhiteSpace(json) ? null : JsonNode.Parse(json)?.AsObject());

    /// <summary>Reads the byte form written by ToByteArray.</summary>
    protected internal virtual void LoadBytes(byte[] data) => LoadJson(Encoding.UTF8.GetString(data));

    /// <summary>Applies a text format to the whole text of a value.</summary>
    protected static string Format(string text, string? format)
    {
        var f = (format ?? string.Empty).Trim().ToUpperInvariant();
        if (f.StartsWith('P'))
            f = f[1..];

        return f switch
        {
            "" or "G" => text,
            "S" => text.Replace("\r\n", " ").Replace('\r', ' ').Replace('\n', ' '),
            "S1" => text.Split('\r', '\n')[0],
            _ => throw new FormatException($"Unknown value format '{format}'.")
        };
    }

    /// <summary>Values are equal when they are of one class and have the same byte form.</summary>
    public override bool Equals(object? obj) =>
        ReferenceEquals(this, obj) ||
        obj is ComplexValue other && other.GetType() == GetType() && ToByteArray().AsSpan().SequenceEqual(other.ToByteArray());

    public override int GetHashCode()
    {
        var hash = new HashCode();
        hash.Add(GetType());
        hash.AddBytes(ToByteArray());
        return hash.ToHashCode();
    }
}
