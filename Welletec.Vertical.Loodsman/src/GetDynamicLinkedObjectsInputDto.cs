/*
 * Request body serialized with System.Text.Json under the keys set by JsonPropertyName. Each
 * collection starts as an empty list and each string as "", so an instance that is never filled in
 * sends [] and "" instead of null.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman;

public class GetDynamicLinkedObjectsInputDto
{
    [JsonPropertyName("versionId")]
    public int VersionId { get; set; }
    [JsonPropertyName("ruleId")]
    public int RuleId { get; set; }
    [JsonPropertyName("finalProductId")]
    public int FinalProductId { get; set; }
    [JsonPropertyName("fixedContextId")]
    public int FixedContextId { get; set; }
    [JsonPropertyName("path")]
    public ICollection<int> Path { get; set; } = [];
    [JsonPropertyName("exactStructure")]
    public bool ExactStructure { get; set; }
    [JsonPropertyName("mode")]
    public int Mode { get; set; }
    [JsonPropertyName("options")]
    public int Options { get; set; }
    /// <summary>
    /// Elements typed object are written using their runtime type; when the JSON is read back, each
    /// element arrives as a JsonElement rather than its original type.
    /// </summary>
    [JsonPropertyName("quickParamValues")]
    public ICollection<object> QuickParamValues { get; set; } = [];
    [JsonPropertyName("verticalDownLinkTypes")]
    public string VerticalDownLinkTypes { get; set; }  = string.Empty;
    [JsonPropertyName("verticalUpLinkTypes")]
    public string VerticalUpLinkTypes { get; set; }  = string.Empty;
    [JsonPropertyName("horizontalLinkTypes")]
    public string HorizontalLinkTypes { get; set; } = string.Empty;
}
