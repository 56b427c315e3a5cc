/*
 * JSON row for mode 51, carrying a single name string, empty when absent.
 */
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman
{
    /// <summary>
    /// Режим 51.
    /// </summary>
    public class GetInfoAboutCurrentBaseInfoMode51OutputDto
    {
        [JsonPropertyName("name")]
        public string Name { get; set; } = string.Empty;
    }
}
