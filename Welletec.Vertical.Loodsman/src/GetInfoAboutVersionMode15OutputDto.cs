/*
 * JSON row for version info mode 15, carrying the version's state name.
 */
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman
{
    /// <summary>
    /// Статус версии (режим 15).
    /// </summary>
    public class GetInfoAboutVersionMode15OutputDto
    {
        [JsonPropertyName("stateName")]
        public string StateName { get; set; } = string.Empty;
    }
}
