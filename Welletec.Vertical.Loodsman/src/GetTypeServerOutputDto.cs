/*
 * Binds the server name of an external type from JSON; a missing key leaves an empty string.
 */
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman
{
    /// <summary>
    /// Сервер внешнего типа.
    /// </summary>
    public class GetTypeServerOutputDto
    {
        [JsonPropertyName("server")]
        public string Server { get; set; } = string.Empty;
    }
}
