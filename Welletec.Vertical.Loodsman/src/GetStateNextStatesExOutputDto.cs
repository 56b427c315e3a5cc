/*
 * A state given by its int id and name; StateName defaults to an empty string.
 */
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman
{
    public class GetStateNextStatesExOutputDto
    {
        [JsonPropertyName("idState")]
        public int IdState { get; set; }

        [JsonPropertyName("stateName")]
        public string StateName { get; set; } = string.Empty;
    }
}
