/*
 * JSON input for creating a configuration for an object version, identified by versionId, under
 * the given name.
 */
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman
{
    /// <summary>
    /// Создание конфигурации объекта.
    /// </summary>
    public class CreateObjectConfigInputDto
    {
        [JsonPropertyName("versionId")]
        public int VersionId { get; set; }

        [JsonPropertyName("name")]
        public string Name { get; set; } = string.Empty;
    }
}
