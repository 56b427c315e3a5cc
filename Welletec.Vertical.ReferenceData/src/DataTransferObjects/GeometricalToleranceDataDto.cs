/*
 * Holds the geometrical tolerance section of the reference JSON: a flat list of tolerance values
 * and a list of per-characteristic entries.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Welletec.Vertical.ReferenceData.DataTransferObjects
{
    public class GeometricalToleranceDataDto
    {
        [JsonPropertyName("toleranceValues")]
        public IReadOnlyList<double> ToleranceValues { get; set; }

        [JsonPropertyName("toleranceCharacteristics")]
        public IReadOnlyList<GeometricalToleranceDto> ToleranceCharacteristics { get; set; }
    }
}
