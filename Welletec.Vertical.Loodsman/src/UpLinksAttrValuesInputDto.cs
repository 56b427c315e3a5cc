/*
 * JSON body for one link attribute update by integer link id; unlike UpLinkAttrValueInputDto the
 * value is a plain string, and name, value and unitGuid all start empty.
 */
using System.Text.Json.Serialization;
namespace Welletec.Vertical.Loodsman
{
    public class UpLinksAttrValuesInputDto
    {
        [JsonPropertyName("linkId")]
        public int LinkId { get; set; }

        [JsonPropertyName("attributeName")]
        public string AttributeName { get; set; } = string.Empty;

        [JsonPropertyName("attributeValue")]
        public string AttributeValue { get; set; } = string.Empty;

        [JsonPropertyName("unitGuid")]
        public string UnitGuid { get; set; } = string.Empty;
    }
}
