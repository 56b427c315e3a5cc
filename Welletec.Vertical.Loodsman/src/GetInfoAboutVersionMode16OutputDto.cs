/*
 * JSON row for version info mode 16, carrying the used version as text.
 */
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman
{
    /// <summary>
    /// Используемая версия (режим 16).
    /// </summary>
    public class GetInfoAboutVersionMode16OutputDto
    {
        [JsonPropertyName("version")]
        public string Version { get; set; } = string.Empty;
    }
}
