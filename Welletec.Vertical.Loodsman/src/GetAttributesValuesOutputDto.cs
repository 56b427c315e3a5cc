/*
 * JSON row for one attribute value with its unit. Id, IdVersion and IdLink are separate integers
 * that each read as zero when absent.
 */
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman
{
    /// <summary>
    /// Значение атрибута объекта (IdVersion) или связи (IdLink) из загруженного набора.
    /// </summary>
    public class GetAttributesValuesOutputDto
    {
        [JsonPropertyName("id")]
        public int Id { get; set; }

        [JsonPropertyName("name")]
        public string Name { get; set; } = string.Empty;

        /// <summary>
        /// Unlike the other strings, Value is nullable and has no initializer, so a missing or
        /// JSON-null value stays null.
        /// </summary>
        [JsonPropertyName("value")]
        public string? Value { get; set; }

        [JsonPropertyName("idUnit")]
        public string IdUnit { get; set; } = string.Empty;

        [JsonPropertyName("idVersion")]
        public int IdVersion { get; set; }

        [JsonPropertyName("idLink")]
        public int IdLink { get; set; }
    }
}
