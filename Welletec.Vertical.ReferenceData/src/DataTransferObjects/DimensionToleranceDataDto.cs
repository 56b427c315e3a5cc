/*
 * Holds the dimension section of the reference JSON: dimension tolerance entries wrapped in
 * DimensionReferenceDataTemplate and preferred-row values wrapped in ReferenceDataTemplate.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Welletec.Vertical.ReferenceData.DataTransferObjects
{
    public class DimensionToleranceDataDto
    {
        [JsonPropertyName("dimensionTolerance")]
        public IReadOnlyList<DimensionReferenceDataTemplate<DimensionToleranceDto>> DimensionsList { get; set; }

        [JsonPropertyName("dimensionPreferredRows")]
        public IReadOnlyList<ReferenceDataTemplate<double>> DimensionPreferredRows { get; set; }
    }
}
