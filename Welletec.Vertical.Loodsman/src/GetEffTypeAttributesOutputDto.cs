/*
 * Receives one attribute entry from JSON; both ids must be JSON numbers, and AttrName falls back
 * to "".
 */
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman;

public class GetEffTypeAttributesOutputDto
{
    [JsonPropertyName("attrId")]
    public int AttrId { get; set; }
    [JsonPropertyName("attrType")]
    public int AttrType { get; set; }
    [JsonPropertyName("attrName")]
    public string AttrName { get; set; } = string.Empty;
}
