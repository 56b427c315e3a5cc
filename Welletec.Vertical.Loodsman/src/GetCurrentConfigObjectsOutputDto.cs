/*
 * JSON row naming one object version of the current configuration by its idVersion.
 */
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman
{
    /// <summary>
    /// Объект текущей конфигурации.
    /// </summary>
    public class GetCurrentConfigObjectsOutputDto
    {
        [JsonPropertyName("idVersion")]
        public int IdVersion { get; set; }
    }
}
