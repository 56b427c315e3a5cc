/*
 * JSON shape of an existing object version found by name: its identifier, access level, version
 * text and product. The strings start empty when their property is absent from the JSON.
 */
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman
{
    /// <summary>
    /// Существующая версия объекта с заданным именем.
    /// </summary>
    public class CheckUniqueNameOutputDto
    {
        [JsonPropertyName("idVersion")]
        public int IdVersion { get; set; }

        [JsonPropertyName("accessLevel")]
        public int AccessLevel { get; set; }

        [JsonPropertyName("version")]
        public string Version { get; set; } = string.Empty;

        [JsonPropertyName("product")]
        public string Product { get; set; } = string.Empty;
    }
}
