/*
 * JSON body for one link attribute value: the link is given both by integer id and by parent and
 * child type, product and version strings plus a link type, together with an attribute name,
 * value, unit id and delete flag. Every string starts empty.
 */
using System.Text.Json.Serialization;
namespace Welletec.Vertical.Loodsman
{
    public class UpLinkAttrValueInputDto
    {
        [JsonPropertyName("linkId")]
        public int LinkId { get; set; }

        [JsonPropertyName("deleteAttr")]
        public bool DeleteAttr { get; set; }

        [JsonPropertyName("parentType")]
        public string ParentType { get; set; } = string.Empty;

        [JsonPropertyName("parentProduct")]
        public string ParentProduct { get; set; } = string.Empty;

        [JsonPropertyName("parentVersion")]
        public string ParentVersion { get; set; } = string.Empty;

        [JsonPropertyName("childType")]
        public string ChildType { get; set; } = string.Empty;

        [JsonPropertyName("childProduct")]
        public string ChildProduct { get; set; } = string.Empty;

        [JsonPropertyName("childVersion")]
        public string ChildVersion { get; set; } = string.Empty;

        [JsonPropertyName("attrName")]
        public string AttrName { get; set; } = string.Empty;

        /// <summary>
        /// Typed as object so a number, string or boolean serializes as its own JSON kind; defaults
        /// to an empty string.
        /// </summary>
        [JsonPropertyName("attrValue")]
        public object AttrValue { get; set; } = string.Empty;

        [JsonPropertyName("unitId")]
        public string UnitId { get; set; } = string.Empty;

        [JsonPropertyName("linkType")]
        public string LinkType { get; set; } = string.Empty;
    }
}
