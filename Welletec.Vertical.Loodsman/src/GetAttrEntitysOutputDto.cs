/*
 * JSON row for a measurement unit of an attribute: its measure identifier as a string and an
 * integer default marker.
 */
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman
{
    /// <summary>
    /// Единица измерения атрибута.
    /// </summary>
    public class GetAttrEntitysOutputDto
    {
        [JsonPropertyName("measureId")]
        public string MeasureId { get; set; } = string.Empty;

        [JsonPropertyName("default")]
        public int Default { get; set; }
    }
}
