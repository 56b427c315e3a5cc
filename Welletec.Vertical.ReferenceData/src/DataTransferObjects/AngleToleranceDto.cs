/*
 * Maps one angle tolerance record from JSON, with a min and max bound, a radian value and the
 * angle as text.
 */
using System.Text.Json.Serialization;

namespace Welletec.Vertical.ReferenceData.DataTransferObjects
{
    public class AngleToleranceDto
    {
        [JsonPropertyName("min")]
        public double Min { get; set; }

        [JsonPropertyName("max")]
        public double Max { get; set; }

        /// <summary>
        /// Угол в радианах
        /// </summary>
        [JsonPropertyName("radians")]
        public double Radians { get; set; }

        /// <summary>
        /// Defaults to an empty string, so it is not null when the "angle" key is absent from the
        /// JSON.
        /// </summary>
        [JsonPropertyName("angle")]
        public string Angle { get; set; } = string.Empty;
    }
}
