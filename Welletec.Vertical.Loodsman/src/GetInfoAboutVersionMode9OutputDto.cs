/*
 * Wraps one name string from JSON, left null when the key is missing.
 */
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman
{
    public class GetInfoAboutVersionMode9OutputDto
    {
        [JsonPropertyName("name")]
        public string Name { get; set; }
    }
}
