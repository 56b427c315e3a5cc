/*
 * Holds the roughness section of the reference JSON as a list of roughness entries wrapped in
 * ReferenceDataTemplate.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Welletec.Vertical.ReferenceData.DataTransferObjects
{
    public class RoughnessDataDto
    {
        [JsonPropertyName("roughness")]
        public IReadOnlyList<ReferenceDataTemplate<RoughnessDto>> RoughnessList { get; set; }
    }
}
