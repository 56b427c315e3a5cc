/*
 * Holds one record of link-type details for JSON, with names, integer codes and an icon. Its
 * strings and icon start empty rather than null.
 */
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman
{
    public class GetInfoAboutTypeMode11OutputDto
    {
        [JsonPropertyName("type")]
        public string Type { get; set; } = string.Empty;

        [JsonPropertyName("name")]
        public string Name { get; set; } = string.Empty;

        [JsonPropertyName("direction")]
        public int Direction { get; set; }

        [JsonPropertyName("idLinkType")]
        public int IdLinkType { get; set; }

        [JsonPropertyName("inverseName")]
        public string InverseName { get; set; } = string.Empty;
        
        /// <summary>
        /// System.Text.Json writes a byte array as a base64 string and reads one back the same way;
        /// the empty-array initializer keeps this non-null when the key is missing.
        /// </summary>
        [JsonPropertyName("linkIcon")]
        public byte[] LinkIcon { get; set; } = [];

        [JsonPropertyName("linkOrder")]
        public int LinkOrder { get; set; }

        [JsonPropertyName("linkKind")]
        public int LinkKind { get; set; }
    }
}
