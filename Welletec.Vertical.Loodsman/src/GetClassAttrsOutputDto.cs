/*
 * Carries one class-attribute row from JSON; AttrType needs a JSON number, and both name fields
 * default to empty strings.
 */
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman;

public class GetClassAttrsOutputDto
{
    [JsonPropertyName("attrType")]
    public int AttrType { get; set; }
    [JsonPropertyName("attrName")]
    public string AttrName { get; set; } = string.Empty;
    [JsonPropertyName("boAttr")]
    public string BoAttr { get; set; } = string.Empty;
}
