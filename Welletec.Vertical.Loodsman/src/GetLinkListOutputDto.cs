/*
 * Describes one link type from the link-type directory as bound from JSON. Missing names stay
 * empty, and Icon stays null when the reply has no icon.
 */
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman
{
    /// <summary>
    /// Тип связи из справочника типов связей.
    /// </summary>
    public class GetLinkListOutputDto
    {
        [JsonPropertyName("id")]
        public int Id { get; set; }

        [JsonPropertyName("type")]
        public int Type { get; set; }

        [JsonPropertyName("name")]
        public string Name { get; set; } = string.Empty;

        [JsonPropertyName("inverseName")]
        public string InverseName { get; set; } = string.Empty;

        /// <summary>
        /// System.Text.Json reads a byte[] from a base64 string, so the icon arrives base64-encoded
        /// in the JSON.
        /// </summary>
        [JsonPropertyName("icon")]
        public byte[]? Icon { get; set; }
    }
}
