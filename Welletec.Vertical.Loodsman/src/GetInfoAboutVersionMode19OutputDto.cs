/*
 * Holds signature bytes with two integer descriptors; the bytes travel in JSON as a base64 string
 * and stay null if the key is absent.
 */
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman
{
    public class GetInfoAboutVersionMode19OutputDto
    {
        [JsonPropertyName("sign")]
        public byte[] Sign { get; set; }

        [JsonPropertyName("signType")]
        public int SignType { get; set; }

        [JsonPropertyName("signVersion")]
        public int SignVersion { get; set; }
    }
}
