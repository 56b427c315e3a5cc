/*
 * JSON row for type info mode 9, holding one name string.
 */
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman
{
    /// <summary>
    /// Режим 9.
    /// </summary>
    public class GetInfoAboutTypeMode9OutputDto
    {
        [JsonPropertyName("name")]
        public string Name { get; set; } = string.Empty;
    }
}
