/*
 * Holds the fields for adding a link entry; System.Text.Json reads and writes each property under
 * the camelCase name in its JsonPropertyName attribute.
 */
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman
{
    public class AddLinkEntriesInputDto
    {
        /// <summary>
        /// LinkId is a plain int, so a linkId missing from the JSON becomes 0.
        /// </summary>
        [JsonPropertyName("linkId")]
        public int LinkId { get; set; }

        /// <summary>
        /// These strings are nullable and stay null when the JSON omits them.
        /// </summary>
        [JsonPropertyName("cadKey")]
        public string? CadKey { get; set; }

        [JsonPropertyName("cadPlacement")]
        public string? CadPlacement { get; set; }

        [JsonPropertyName("minQuantity")]
        public double MinQuantity { get; set; }

        [JsonPropertyName("maxQuantity")]
        public double MaxQuantity { get; set; }

        [JsonPropertyName("linkEntryGuid")]
        public string? LinkEntryGuid { get; set; }

        [JsonPropertyName("familyKey")]
        public string? FamilyKey { get; set; }
    }
}
