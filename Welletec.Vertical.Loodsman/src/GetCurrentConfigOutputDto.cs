/*
 * JSON shape of the current configuration: its integer identifier and its name, empty when absent.
 */
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman
{
    /// <summary>
    /// Текущая конфигурация.
    /// </summary>
    public class GetCurrentConfigOutputDto
    {
        [JsonPropertyName("id")]
        public int Id { get; set; }

        [JsonPropertyName("name")]
        public string Name { get; set; } = string.Empty;
    }
}
