/*
 * One link update entry, also listed inside UpLinksInputDto: the link is named by integer id and
 * by parent and child type, product and version strings plus a link type, with a unit id, quantity
 * bounds and a delete flag; all strings start empty.
 */
using System.Text.Json.Serialization;
namespace Welletec.Vertical.Loodsman
{
    public class UpLinkInputDto
    {
        [JsonPropertyName("linkId")]
        public int LinkId { get; set; }

        /// <summary>
        /// Quantities are doubles, so a fractional bound such as 0.5 serializes as a JSON number;
        /// both bounds default to 0.
        /// </summary>
        [JsonPropertyName("minQuantity")]
        public double MinQuantity { get; set; }

        [JsonPropertyName("maxQuantity")]
        public double MaxQuantity { get; set; }

        [JsonPropertyName("delLink")]
        public bool DelLink { get; set; }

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

        [JsonPropertyName("unitId")]
        public string UnitId { get; set; } = string.Empty;

        [JsonPropertyName("linkType")]
        public string LinkType { get; set; } = string.Empty;
    }
}
