/*
 * JSON body pairing an integer version id with a state name that starts as an empty string.
 */
using System.Text.Json.Serialization;
namespace Welletec.Vertical.Loodsman
{
    public class UpdateStateOnObjectByIdInputDto
    {
        [JsonPropertyName("idVersion")]
        public int IdVersion { get; set; }

        [JsonPropertyName("stateName")]
        public string StateName { get; set; } = string.Empty;
    }
}
