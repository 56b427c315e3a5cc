/*
 * Reads an attribute description from JSON by JsonPropertyName keys; the text fields stay empty
 * when their keys are absent.
 */
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman;

public class GetAttributeList2OutputDto
{
    [JsonPropertyName("id")]
    public int Id { get; set; }
    [JsonPropertyName("attrType")]
    public int AttrType { get; set; }
    /// <summary>
    /// This property named System hides the System namespace inside the class, so code added here
    /// would need global::System to reach that namespace.
    /// </summary>
    [JsonPropertyName("system")]
    public int System { get; set; }
    [JsonPropertyName("onlyListItems")]
    public int OnlyListItems { get; set; }
    [JsonPropertyName("accessLevel")]
    public int AccessLevel { get; set; }
    [JsonPropertyName("name")]
    public string Name { get; set; } = string.Empty;
    [JsonPropertyName("default")]
    public string Default { get; set; } = string.Empty;
    [JsonPropertyName("list")]
    public string List { get; set; } = string.Empty;
    [JsonPropertyName("idNature")]
    public string IdNature { get; set; } = string.Empty;
}
