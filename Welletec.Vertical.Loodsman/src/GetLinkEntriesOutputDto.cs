/*
 * Read model for one link entry as returned in JSON, with its link, kind, quantity range, GUID,
 * family key and CAD fields.
 */
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman
{
    public class GetLinkEntriesOutputDto
    {
        [JsonPropertyName("linkId")]
        public int LinkId { get; set; }

        [JsonPropertyName("linkEntryId")]
        public int LinkEntryId { get; set; }

        /// <summary>
        /// LinkEntryKind stays a raw int; nothing here maps its values to names.
        /// </summary>
        [JsonPropertyName("linkEntryKind")]
        public int LinkEntryKind { get; set; }

        [JsonPropertyName("minQuantity")]
        public double MinQuantity { get; set; }

        [JsonPropertyName("maxQuantity")]
        public double MaxQuantity { get; set; }

        /// <summary>
        /// The string fields default to empty strings, so an omitted value reads as empty text, not
        /// null, unlike the nullable fields of AddLinkEntriesInputDto.
        /// </summary>
        [JsonPropertyName("linkEntryGuid")]
        public string LinkEntryGuid { get; set; } = string.Empty;

        [JsonPropertyName("familyKey")]
        public string FamilyKey { get; set; } = string.Empty;

        [JsonPropertyName("cadKey")]
        public string CadKey { get; set; } = string.Empty;

        [JsonPropertyName("cadPlacement")]
        public string CadPlacement { get; set; } = string.Empty;
    }
}
