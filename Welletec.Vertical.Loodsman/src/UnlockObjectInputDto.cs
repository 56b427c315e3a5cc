/*
 * Request body with the id of the version to unlock and an integer Params, sent as-is under the
 * key "params".
 */
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman
{
    /// <summary>
    /// Снятие программной блокировки версии.
    /// </summary>
    public class UnlockObjectInputDto
    {
        [JsonPropertyName("idVersion")]
        public int IdVersion { get; set; }

        [JsonPropertyName("params")]
        public int Params { get; set; }
    }
}
