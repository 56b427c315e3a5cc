/*
 * Maps one row of ThreadToleranceMasks.json: thread type and kind, an optional diameter range, and
 * two degree and two deviation strings taken from the numbered column keys.
 */
using Welletec.Vertical.ReferenceData.Enums;
using System.Text.Json.Serialization;

namespace Welletec.Vertical.ReferenceData.DataTransferObjects
{
    public class ThreadToleranceMaskDto
    {
        [JsonPropertyName("type")]
        public ThreadType Type { get; set; }
        
        [JsonPropertyName("kind")]
        public ThreadKind Kind { get; set; }
        
        /// <summary>
        /// The nullable bounds and the four strings below have no default, so any key absent from a
        /// row leaves its value null.
        /// </summary>
        [JsonPropertyName("mindiameter")]
        public double? DiameterMin { get; set; }

        [JsonPropertyName("maxdiameter")]
        public double? DiameterMax { get; set; }

        [JsonPropertyName("degreeColumnValue1")]
        public string FirstDegree { get; set; }
        
        [JsonPropertyName("degreeColumnValue2")]
        public string SecondDegree { get; set; }
        
        [JsonPropertyName("deviationColumnValue1")]
        public string FirstDeviation { get; set; }
        
        [JsonPropertyName("deviationColumnValue2")]
        public string SecondDeviation { get; set; }
    }
}
