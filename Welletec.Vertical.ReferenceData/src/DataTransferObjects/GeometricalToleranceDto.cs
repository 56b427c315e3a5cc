/*
 * Maps one geometrical characteristic entry: its type and kind enums, an array of interval values,
 * a start index, and the basic and additional flags.
 */
using Welletec.Vertical.ReferenceData.Enums;
using System.Text.Json.Serialization;

namespace Welletec.Vertical.ReferenceData.DataTransferObjects
{
    public class GeometricalToleranceDto
    {
        [JsonPropertyName("type")]
        public GeometricalCharacteristics Type { get; set; }

        [JsonPropertyName("kind")]
        public GeometricalCharacteristicKind Kind { get; set; }

        [JsonPropertyName("intervals")]
        public double[] Intervals { get; set; }

        [JsonPropertyName("startIndex")]
        public int StartIndex { get; set; }

        [JsonPropertyName("basic")]
        public bool IsBasic { get; set; }

        /// <summary>
        /// Nullable, so a missing key or a JSON null leaves it null rather than false.
        /// </summary>
        [JsonPropertyName("additional")]
        public bool? IsAdditional { get; set; }
    }
}
