/*
 * JSON body holding one flag, false unless set.
 */
using System.Text.Json.Serialization;
namespace Welletec.Vertical.Loodsman
{
    public class UseCurrentConfigInputDto
    {
        [JsonPropertyName("useCurrentConfig")]
        public bool UseCurrentConfig { get; set; }
    }
}
