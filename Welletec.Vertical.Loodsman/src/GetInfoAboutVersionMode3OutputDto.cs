/*
 * JSON row for version info mode 3: one attribute with its identifier, name, value as text, unit
 * identifier and location. All of the strings start empty when absent.
 */
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman
{
    /// <summary>
    /// Значение атрибута версии (режим 3).
    /// </summary>
    public class GetInfoAboutVersionMode3OutputDto
    {
        [JsonPropertyName("id")]
        public int Id { get; set; }

        [JsonPropertyName("name")]
        public string Name { get; set; } = string.Empty;

        [JsonPropertyName("value")]
        public string Value { get; set; } = string.Empty;

        [JsonPropertyName("idUnit")]
        public string IdUnit { get; set; } = string.Empty;

        [JsonPropertyName("location")]
        public string Location { get; set; } = string.Empty;
    }
}
