/*
 * JSON shape naming a link by integer id and by parent and child type, product and version names
 * plus a link type name; all strings start empty.
 */
using System.Text.Json.Serialization;
namespace Welletec.Vertical.Loodsman
{
    public class UpLinkGroupDto
    {
        [JsonPropertyName("linkId")]
        public int LinkId { get; set; }

        [JsonPropertyName("parentTypeName")]
        public string ParentTypeName { get; set; } = string.Empty;

        /// <summary>
        /// This key and ChildVersion start with a capital letter, unlike their neighbours; with
        /// default System.Text.Json options name matching is case-sensitive, so this casing decides
        /// which JSON key binds.
        /// </summary>
        [JsonPropertyName("ParentProductName")]
        public string ParentProductName { get; set; } = string.Empty;

        [JsonPropertyName("parentVersion")]
        public string ParentVersion { get; set; } = string.Empty;

        [JsonPropertyName("childTypeName")]
        public string ChildTypeName { get; set; } = string.Empty;

        [JsonPropertyName("childProductName")]
        public string ChildProductName { get; set; } = string.Empty;

        [JsonPropertyName("ChildVersion")]
        public string ChildVersion { get; set; } = string.Empty;

        [JsonPropertyName("linkTypeName")]
        public string LinkTypeName { get; set; } = string.Empty;
    }
}
