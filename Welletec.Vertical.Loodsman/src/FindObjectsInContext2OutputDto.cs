/*
 * JSON row for one object version returned by a search. It holds the version, type and state
 * identifiers, the product and version text, an access level and a lock identifier. The integers
 * read as zero when their property is absent.
 */
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman
{
    /// <summary>
    /// Версия объекта, найденная поиском.
    /// </summary>
    public class FindObjectsInContext2OutputDto
    {
        [JsonPropertyName("idVersion")]
        public int IdVersion { get; set; }

        [JsonPropertyName("idType")]
        public int IdType { get; set; }

        [JsonPropertyName("idState")]
        public int IdState { get; set; }

        [JsonPropertyName("product")]
        public string Product { get; set; } = string.Empty;

        [JsonPropertyName("version")]
        public string Version { get; set; } = string.Empty;

        [JsonPropertyName("accessLevel")]
        public int AccessLevel { get; set; }

        [JsonPropertyName("idLock")]
        public int IdLock { get; set; }
    }
}
