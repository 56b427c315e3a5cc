/*
 * Maps one roughness value together with a favourite flag read from the JSON key "favorite".
 */
using System.Text.Json.Serialization;

namespace Welletec.Vertical.ReferenceData.DataTransferObjects
{
    public class RoughnessDto
    {
        [JsonPropertyName("value")]
        public double Value { get; set; }

        [JsonPropertyName("favorite")]
        public bool IsFavourite { get; set; }
    }
}
