/*
 * Maps one row of ThreadEngagementLengths.json: thread type, pitch, a diameter range from dmin to
 * dmax, and the minimum and maximum engagement lengths for that range.
 */
using Welletec.Vertical.ReferenceData.Enums;
using System.Text.Json.Serialization;

namespace Welletec.Vertical.ReferenceData.DataTransferObjects
{
    public class ThreadEngagementLengthDto
    {
        [JsonPropertyName("type")]
        public ThreadType Type { get; set; }

        [JsonPropertyName("pitch")]
        public double Pitch { get; set; }

        [JsonPropertyName("dmin")]
        public double DiameterMin { get; set; }

        [JsonPropertyName("dmax")]
        public double DiameterMax { get; set; }

        [JsonPropertyName("lmin")]
        public double MinEngagementLength { get; set; }

        [JsonPropertyName("lmax")]
        public double MaxEngagementLength { get; set; }
    }
}
