/*
 * JSON body pairing an integer mode with an ids string; Ids starts empty, not null.
 */
using System.Text.Json.Serialization;
namespace Welletec.Vertical.Loodsman
{
    public class LoadsIdsInputDto
    {
        [JsonPropertyName("mode")]
        public int Mode { get; set; }

        [JsonPropertyName("ids")]
        public string Ids { get; set; } = string.Empty;
    }
}
