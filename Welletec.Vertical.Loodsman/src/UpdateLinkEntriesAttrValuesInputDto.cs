using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman
{
    /// <summary>
    /// Sets one attribute on one link entry to a value, with a unit GUID given as a string.
    /// </summary>
    public class UpdateLinkEntriesAttrValuesInputDto
    {
        [JsonPropertyName("linkEntryId")]
        public int LinkEntryId { get; set; }
        [JsonPropertyName("attributeName")]
        public string AttributeName { get; set; } = string.Empty;
        [JsonPropertyName("attributeValue")]
        public string AttributeValue { get; set; } = string.Empty;
        /// <summary>
        /// All three strings default to empty rather than null, so an unset unitGuid is written as
        /// an empty string.
        /// </summary>
        [JsonPropertyName("unitGuid")]
        public string UnitGuid { get; set; } = string.Empty;
    }
}
