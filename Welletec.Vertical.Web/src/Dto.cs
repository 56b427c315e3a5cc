/*
 * Defines the JSON shapes exchanged over the web layer for technologies, trees of linked tech
 * objects, tree requests and permission updates. Every property carries an explicit
 * JsonPropertyName, so renaming a C# property leaves the wire format unchanged. Most lists and
 * nested objects start as empty instances, so a request that omits them deserializes to empty
 * values rather than null. The tree item nests itself through Items.
 */
namespace Welletec.Vertical.Web;

using Welletec.Common.Web.DataModels;
using Welletec.Vertical.Core;

using System.Text.Json.Serialization;

public class TechnologyDto : TechObjectDto
{
    [JsonPropertyName("checkoutDate")]
    public DateTime? CheckoutDate { get; set; }

    [JsonPropertyName("dynamicStatus")]
    public TechObjectDynamicStatusDto DynamicStatus { get; set; } = new();

    [JsonPropertyName("templatedType")]
    public TechTemplatedType TemplatedType { get; set; }

    [JsonPropertyName("linkId")]
    public int? LinkId { get; set; }

    [JsonPropertyName("connectedTechnologies")]
    public List<int> ConnectedTechnologies { get; set; } = new();
}

public class TechObjectsTreeItemDto
{
    [JsonPropertyName("filter")]
    public string? Filter { get; set; }

    [JsonPropertyName("link")]
    public TechObjectsLinkDto? Link { get; set; }

    [JsonPropertyName("linkId")]
    [Obsolete("Удалить после перевода на Link со стороны фронтенда")]
    public int? LinkId { get; set; }

    /// <summary>
    /// This is not nullable, so a payload without this field yields 0, while the neighbouring
    /// LinkId stays null when absent.
    /// </summary>
    [JsonPropertyName("objectsTypesLinkId")]
    [Obsolete("Удалить после перевода на Link со стороны фронтенда")]
    public int ObjectsTypesLinkId { get; set; }

    [JsonPropertyName("order")]
    public int? Order { get; set; }

    [JsonPropertyName("sourceObject")]
    public TechObjectDto SourceObject { get; set; } = new();

    /// <summary>
    /// Holds child nodes of the same type. Unlike the other lists it has no initializer, so a leaf
    /// or an omitted field reads as null and callers must check before iterating.
    /// </summary>
    [JsonPropertyName("items")]
    public List<TechObjectsTreeItemDto>? Items { get; set; }

    [JsonPropertyName("assignedTechnologies")]
    public List<int> AssignedTechnologies { get; set; } = new();

    [JsonPropertyName("assignedOperations")]
    public List<int> AssignedOperations { get; set; } = new();

    /// <summary>
    /// Although nullable, it is pre-filled, so it becomes null only when the JSON carries an
    /// explicit null, not when the field is missing.
    /// </summary>
    [JsonPropertyName("dynamicStatus")]
    public TechObjectDynamicStatusDto? DynamicStatus { get; set; } = new();

    [JsonPropertyName("columns")]
    public List<string> Columns { get; set; } = new();
}

public class TechObjectsTreeItemRequestDto
{
    [JsonPropertyName("linkId")]
    public int? LinkId { get; set; }

    [JsonPropertyName("objectId")]
    public int? ObjectId { get; set; }

    [JsonPropertyName("columns")]
    public List<string> Columns { get; set; } = new();
}

public class TechObjectsTreeRequestDto
{
    [JsonPropertyName("presentationModelName")]
    public string? PresentationModelName { get; set; }

    [JsonPropertyName("isLinkEntriesRequired")]
    public bool IsLinkEntriesRequired { get; set; }

    [JsonPropertyName("columns")]
    public List<string> Columns { get; set; } = new();
}

public class TechObjectExtendedDto : TechObjectDto
{
    [JsonPropertyName("creationAction")]
    public TechActionDto? CreationAction { get; set; }
}

public record UpdatePermissionsRequestDto
{
    [JsonPropertyName("owner")]
    public EntityDto Owner { get; set; } = new();

    [JsonPropertyName("permissions")]
    public int Permissions { get; set; }
}
