/*
 * Carries one attribute value of a link entry from JSON. It has the same id, name, value and unit
 * keys as the link attribute record but no location, and absent strings stay empty.
 */
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman
{
    /// <summary>
    /// Значение атрибута входа связи.
    /// </summary>
    public class GetLinkEntryAttributesOutputDto
    {
        [JsonPropertyName("id")]
        public int Id { get; set; }

        [JsonPropertyName("name")]
        public string Name { get; set; } = string.Empty;

        [JsonPropertyName("value")]
        public string Value { get; set; } = string.Empty;

        [JsonPropertyName("unitGuid")]
        public string UnitGuid { get; set; } = string.Empty;
    }
}
