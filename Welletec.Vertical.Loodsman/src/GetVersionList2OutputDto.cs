/*
 * Binds one entry of an object's version list from JSON. It holds the version and parent version
 * ids, the type, state, access level and lock ids, and the product name and version number text.
 * It has no location or change date.
 */
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman
{
    /// <summary>
    /// Версия объекта из списка версий; Version - номер вида "1.2".
    /// </summary>
    public class GetVersionList2OutputDto
    {
        [JsonPropertyName("idVersion")]
        public int IdVersion { get; set; }

        [JsonPropertyName("idParentVersion")]
        public int IdParentVersion { get; set; }

        [JsonPropertyName("idType")]
        public int IdType { get; set; }

        [JsonPropertyName("idState")]
        public int IdState { get; set; }

        [JsonPropertyName("accessLevel")]
        public int AccessLevel { get; set; }

        [JsonPropertyName("idLock")]
        public int IdLock { get; set; }

        [JsonPropertyName("product")]
        public string Product { get; set; } = string.Empty;

        [JsonPropertyName("version")]
        public string Version { get; set; } = string.Empty;
    }
}
