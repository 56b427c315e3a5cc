/*
 * Holds the angle section of the reference JSON: a list of angle tolerance entries and a list of
 * preferred-row values, each wrapped in ReferenceDataTemplate.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Welletec.Vertical.ReferenceData.DataTransferObjects
{
    public class AngleToleranceDataDto
    {
        [JsonPropertyName("angleTolerance")]
        public IReadOnlyList<ReferenceDataTemplate<AngleToleranceDto>> AnglesList { get; set; }

        [JsonPropertyName("anglePreferredRows")]
        public IReadOnlyList<ReferenceDataTemplate<double>> AnglePreferredRows { get; set; }
    }
}
