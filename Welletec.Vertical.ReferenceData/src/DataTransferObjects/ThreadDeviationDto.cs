/*
 * Maps one row of ThreadDeviations.json: thread type and kind, pitch, a tolerance group name and a
 * diameter range, plus es and ei values for the major, pitch and minor diameters, all kept as
 * display strings.
 */
using Welletec.Vertical.ReferenceData.Enums;
using System.Text.Json.Serialization;

namespace Welletec.Vertical.ReferenceData.DataTransferObjects
{
    public class ThreadDeviationDto
    {
        [JsonPropertyName("type")]
        public ThreadType Type { get; set; }

        [JsonPropertyName("kind")]
        public ThreadKind Kind { get; set; }

        [JsonPropertyName("pitch")]
        public double Pitch { get; set; }

        /// <summary>
        /// Read from the JSON key "tolerancegroup" and kept as a string, unlike
        /// ThreadToleranceDto.Group, which is an enum.
        /// </summary>
        [JsonPropertyName("tolerancegroup")]
        public string Tolerance { get; set; }

        [JsonPropertyName("d_min")]
        public double DiameterMin { get; set; }

        [JsonPropertyName("d_max")]
        public double DiameterMax { get; set; }

        /// <summary>
        /// These six values default to empty strings and are never parsed here; ThreadDeviation
        /// copies them as text.
        /// </summary>
        [JsonPropertyName("dMajor_es")]
        public string MajorDiameterEsDisplayValue { get; set; } = string.Empty;

        [JsonPropertyName("dMajor_ei")]
        public string MajorDiameterEiDisplayValue { get; set; } = string.Empty;

        [JsonPropertyName("dPitch_es")]
        public string PitchDiameterEsDisplayValue { get; set; } = string.Empty;

        [JsonPropertyName("dPitch_ei")]
        public string PitchDiameterEiDisplayValue { get; set; } = string.Empty;

        [JsonPropertyName("dMinor_es")]
        public string MinorDiameterEsDisplayValue { get; set; } = string.Empty;

        [JsonPropertyName("dMinor_ei")]
        public string MinorDiameterEiDisplayValue { get; set; } = string.Empty;
    }
}
