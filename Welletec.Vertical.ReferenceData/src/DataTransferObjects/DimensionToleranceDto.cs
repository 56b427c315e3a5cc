/*
 * Maps one dimension tolerance record: a min and max bound, the es and ei values read from the
 * JSON keys of the same names, and a flag read from the "applicable" key.
 */
using System.Text.Json.Serialization;

namespace Welletec.Vertical.ReferenceData.DataTransferObjects
{
    public class DimensionToleranceDto
    {
        [JsonPropertyName("min")]
        public double Min { get; set; }

        [JsonPropertyName("max")]
        public double Max { get; set; }

        [JsonPropertyName("es")]
        public double Es { get; set; }

        [JsonPropertyName("ei")]
        public double Ei { get; set; }

        [JsonPropertyName("applicable")]
        public bool IsApplicable { get; set; }
    }
}
