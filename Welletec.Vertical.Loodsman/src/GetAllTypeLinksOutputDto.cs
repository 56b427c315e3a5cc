/*
 * Maps one JSON link-type record onto properties through the JsonPropertyName keys used by
 * System.Text.Json. Most flags are ints, so they expect JSON numbers, and a JSON true or false
 * sent to one of them makes deserialization throw.
 */
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman;

public class GetAllTypeLinksOutputDto
{
    [JsonPropertyName("id")]
    public int Id { get; set; }
    [JsonPropertyName("parentTypeId")]
    public int ParentTypeId { get; set; }
    [JsonPropertyName("childTypeId")]
    public int ChildTypeId { get; set; }
    [JsonPropertyName("linkTypeId")]
    public int LinkTypeId { get; set; }
    [JsonPropertyName("isQuantity")]
    public int IsQuantity { get; set; }
    [JsonPropertyName("inherited")]
    public int Inherited { get; set; }
    [JsonPropertyName("multiplicityRule")]
    public int MultiplicityRule { get; set; }
    [JsonPropertyName("isTransferRights")]
    public int IsTransferRights { get; set; }
    [JsonPropertyName("linksMetaType")]
    public int LinksMetaType { get; set; }
    /// <summary>
    /// IsMapped alone is bool: it takes JSON true or false, and a number such as 1 makes
    /// deserialization throw a JsonException under default options.
    /// </summary>
    [JsonPropertyName("isMapped")]
    public bool IsMapped { get; set; }
    [JsonPropertyName("onCreateVersion")]
    public int OnCreateVersion { get; set; }
    [JsonPropertyName("onCreateCopy")]
    public int OnCreateCopy { get; set; }
    [JsonPropertyName("isStructural")]
    public int IsStructural { get; set; }
    [JsonPropertyName("isOrdered")]
    public int IsOrdered { get; set; }
    /// <summary>
    /// The name and alias strings start empty rather than null, so a record missing these keys
    /// still gives callers "".
    /// </summary>
    [JsonPropertyName("parentTypeName")]
    public string ParentTypeName { get; set; } = string.Empty;
    [JsonPropertyName("childTypeName")]
    public string ChildTypeName { get; set; } = string.Empty;
    [JsonPropertyName("childTypeAlias")]
    public string ChildTypeAlias { get; set; } = string.Empty;
    [JsonPropertyName("linkTypeName")]
    public string LinkTypeName { get; set; } = string.Empty;
    [JsonPropertyName("linkTypeAlias")]
    public string LinkTypeAlias { get; set; } = string.Empty;
}
