/*
 * Maps one row of ThreadTolerances.json: a tolerance string with the thread type, kind, engagement
 * length group, accuracy and tolerance group it belongs to, plus an optional diameter range and
 * default flag.
 */
using Welletec.Vertical.ReferenceData.Enums;
using System.Text.Json.Serialization;

namespace Welletec.Vertical.ReferenceData.DataTransferObjects
{
    public class ThreadToleranceDto
    {
        [JsonPropertyName("type")]
        public ThreadType Type { get; set; }

        [JsonPropertyName("kind")]
        public ThreadKind Kind { get; set; }

        [JsonPropertyName("engagementlengthgroup")]
        public ThreadEngagementLengthGroup EngagementLengthGroup { get; set; }

        [JsonPropertyName("accuracy")]
        public ThreadToleranceAccuracy Accuracy { get; set; }

        [JsonPropertyName("tolerancegroup")]
        public ThreadToleranceGroup Group { get; set; }

        /// <summary>
        /// The diameter bounds and IsDefault are nullable, so a row may omit them and they stay
        /// null.
        /// </summary>
        [JsonPropertyName("mindiameter")]
        public double? DiameterMin { get; set; }

        [JsonPropertyName("maxdiameter")]
        public double? DiameterMax { get; set; }

        [JsonPropertyName("isdefault")]
        public bool? IsDefault { get; set; }

        [JsonPropertyName("tolerance")]
        public string Tolerance { get; set; } = string.Empty;
    }
}
