/*
 * Root object for the combined reference data JSON, with one section each for angles, dimensions,
 * geometrical tolerances, roughness and threads.
 */
using System.Text.Json.Serialization;

namespace Welletec.Vertical.ReferenceData.DataTransferObjects
{
    public class ReferenceDataDto
    {
        /// <summary>
        /// Each section starts as an empty instance, so a missing key still leaves a non-null
        /// object, although the lists inside it stay null.
        /// </summary>
        [JsonPropertyName("angles")]
        public AngleToleranceDataDto Angles { get; set; } = new();

        [JsonPropertyName("dimensions")]
        public DimensionToleranceDataDto Dimensions { get; set; } = new();

        [JsonPropertyName("geometricalTolerances")]
        public GeometricalToleranceDataDto GeometricalTolerances { get; set; } = new();

        [JsonPropertyName("roughness")]
        public RoughnessDataDto Roughness { get; set; } = new();

        [JsonPropertyName("threads")]
        public ThreadDataDto Threads { get; set; } = new();
    }
}
