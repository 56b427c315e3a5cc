/*
 * Holds one link record for JSON that ties a parent id to a child id and carries type, product and
 * version strings for each side. Every string starts as string.Empty, so an absent key gives an
 * empty string rather than null.
 */
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman
{
    public class GetInfoAboutLinkMode2OutputDto
    {
        /// <summary>
        /// A missing int key leaves 0, so a 0 here looks the same as an id the payload never sent.
        /// </summary>
        [JsonPropertyName("idLink")]
        public int IdLink { get; set; }

        [JsonPropertyName("idParent")]
        public int IdParent { get; set; }

        [JsonPropertyName("idChild")]
        public int IdChild { get; set; }

        [JsonPropertyName("name")]
        public string Name { get; set; } = string.Empty;
        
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
    }
}
