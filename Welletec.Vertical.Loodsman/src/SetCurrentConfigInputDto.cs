/*
 * Request body naming, by id, the configuration to make current; zero when unset.
 */
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman
{
    /// <summary>
    /// Установка текущей конфигурации.
    /// </summary>
    public class SetCurrentConfigInputDto
    {
        [JsonPropertyName("configId")]
        public int ConfigId { get; set; }
    }
}
