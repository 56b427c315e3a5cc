using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Welletec.Vertical.ReferenceData.DataTransferObjects
{
    /// <summary>
    /// Export shape of ThreadData; each list mirrors one loaded table.
    /// </summary>
    public class ThreadDataDto
    {
        /// <summary>
        /// Все стандартные резьбы ISO
        /// </summary>
        [JsonPropertyName("threads")]
        public IReadOnlyList<ThreadDto> Threads { get; set; }

        /// Все возможные варианты предельных отклонений диаметров резьб
        [JsonPropertyName("threadDeviations")]
        public IReadOnlyList<ThreadDeviationDto> ThreadDeviations { get; set; }

        /// Все возможные варианты длин свинчивания резьб
        [JsonPropertyName("threadEngagement")]
        public IReadOnlyList<ThreadEngagementLengthDto> EngagementLengths { get; set; }

        /// Все возможные варианты допусков резьб
        [JsonPropertyName("tolerances")]
        public IReadOnlyList<ThreadToleranceDto> Tolerances { get; set; }

        /// <summary>
        /// Маски допусков резьб
        /// </summary>
        [JsonPropertyName("toleranceMasks")]
        public IReadOnlyList<ThreadToleranceMaskDto> ToleranceMasks { get; set; }
    }
}
