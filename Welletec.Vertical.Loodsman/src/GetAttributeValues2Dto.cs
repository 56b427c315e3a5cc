/*
 * JSON row giving one attribute of a version: the version identifier, the attribute name and its
 * value as text.
 */
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman
{
    /// <summary>
    /// Значение атрибута версии.
    /// </summary>
    public class GetAttributeValues2Dto
    {
        [JsonPropertyName("idVersion")]
        public int IdVersion { get; set; }

        [JsonPropertyName("name")]
        public string Name { get; set; } = string.Empty;

        [JsonPropertyName("value")]
        public string Value { get; set; } = string.Empty;
    }
}
