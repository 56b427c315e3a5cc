// Stand-in for the maker's report document model (Welletec.Reports.Document and its parts), which
// no registry serves. A document is kept in a JSON format of this stand-in: Save writes it and Load
// reads it back; templates are documents in the same format. Page elements carry lines of text.
using System.Collections.ObjectModel;
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Welletec.Reports;

/// <summary>A report or a report template.</summary>
public partial class Document
{
    [JsonInclude]
    public Guid Id { get; internal set; }

    public DocumentDescription Description { get; init; } = new();

    public DocumentTemplateData TemplateData { get; init; } = new();

    public List<DocumentPage> Pages { get; init; } = [];

    /// <summary>
    /// Reads a document written by <see cref="Save"/>. The configuration's id, when not empty, becomes
    /// the document's id; its name is used when the document has none.
    /// </summary>
    public static Document Load(Stream stream, DocumentLoadConfig config)
    {
        var document = JsonSerializer.Deserialize<Document>(stream, ReportsJson.Options)
            ?? throw new InvalidDataException("The stream holds no document.");

        if (config.Id != Guid.Empty)
            document.Id = config.Id;
        if (string.IsNullOrEmpty(document.Description.Name))
            document.Description.Name = config.Name ?? string.Empty;

        return document;
    }

    public void Save(Stream stream) => JsonSerializer.Serialize(stream, this, ReportsJson.Options);
}

/// <summary>What <see cref="Document.Load"/> gives the loaded document.</summary>
public class DocumentLoadConfig
{
    public Guid Id { get; set; }

    public string? Name { get; set; }
}

public class DocumentDescription
{
    public string Name { get; set; } = string.Empty;

    public DocumentAttributeCollection Attributes { get; init; } = [];
}

public class DocumentTemplateData
{
    /// <summary>Parameters of the template, set from the technology's template links.</summary>
    public DocumentAttributeCollection Attributes { get; init; } = [];

    public List<OutputModel> OutputModels { get; init; } = [];
}

/// <summary>A way of output; names the output areas (element ids) it fills.</summary>
public class OutputModel
{
    public HashSet<Guid> OutputAreas { get; init; } = [];
}

public enum AttributeValueType
{
    None,
    Boolean,
    Integer,
    Double,
    String,
    Binary,
}

/// <summary>A named, typed value of a document.</summary>
public class DocumentAttribute
{
    private object? _Value;

    [JsonConstructor]
    internal DocumentAttribute(string name, AttributeValueType valueType)
    {
        Name = name;
        ValueType = valueType;
    }

    public string Name { get; }

    public AttributeValueType ValueType { get; }

    /// <summary>bool, int, double, string or byte[] after the value type; a JSON value read back is converted so.</summary>
    public object? Value
    {
        get => _Value;
        set => _Value = value is JsonElement element
            ? Parse(element.ValueKind == JsonValueKind.String ? element.GetString()! : element.GetRawText())
            : value;
    }

    /// <summary>Sets the value from its text (invariant culture; Base64 for binary values).</summary>
    public void ParseValue(string text) => Value = Parse(text);

    private object Parse(string text) => ValueType switch
    {
        AttributeValueType.Boolean => bool.Parse(text),
        AttributeValueType.Integer => int.Parse(text, CultureInfo.InvariantCulture),
        AttributeValueType.Double => double.Parse(text, CultureInfo.InvariantCulture),
        AttributeValueType.Binary => Convert.FromBase64String(text),
        _ => text,
    };
}

public class DocumentAttributeCollection : Collection<DocumentAttribute>
{
    /// <summary>The first attribute of that name, or null.</summary>
    public DocumentAttribute? this[string name] => this.FirstOrDefault(item => item.Name == name);

    public DocumentAttribute Add(string name, AttributeValueType valueType)
    {
        var attribute = new DocumentAttribute(name, valueType);
        Add(attribute);
        return attribute;
    }
}

public class DocumentPage
{
    [JsonInclude]
    internal Guid Id { get; set; } = Guid.NewGuid();

    /// <summary>SourceId of the first object the page lists.</summary>
    [JsonInclude]
    internal string? MainObjectId { get; set; }

    public PageTemplateData? TemplateData { get; init; }

    public DocumentElementCollection Elements { get; init; } = [];
}

public class PageTemplateData
{
    /// <summary>Name of the template whose page this page is drawn over.</summary>
    public string? BaseReport { get; init; }

    public int BaseReportPageIndex { get; init; }
}

/// <summary>An element of a page: one line of text.</summary>
[JsonPolymorphic(TypeDiscriminatorPropertyName = "kind")]
[JsonDerivedType(typeof(DocumentElement), "text")]
[JsonDerivedType(typeof(OutputArea), "outputArea")]
public class DocumentElement
{
    [JsonInclude]
    public Guid Id { get; internal set; } = Guid.NewGuid();

    [JsonInclude]
    internal string? Text { get; set; }

    /// <summary>A copy of the same kind under a new id.</summary>
    internal DocumentElement Copy()
    {
        var copy = (DocumentElement)MemberwiseClone();
        copy.Id = Guid.NewGuid();
        return copy;
    }
}

/// <summary>A page area that an output model fills.</summary>
public class OutputArea : DocumentElement
{
}

public class DocumentElementCollection : Collection<DocumentElement>
{
    /// <summary>Inserts a copy of the element (new id) at the index and returns it.</summary>
    public DocumentElement InsertCopy(int index, DocumentElement element)
    {
        var copy = element.Copy();
        Insert(index, copy);
        return copy;
    }
}
