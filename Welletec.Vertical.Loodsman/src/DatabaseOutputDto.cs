/*
 * JSON shape of one database entry, carrying only its name, empty when absent.
 */
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman
{
    /// <summary>
    /// База данных.
    /// </summary>
    public class DatabaseOutputDto
    {
        [JsonPropertyName("name")]
        public string Name { get; set; } = string.Empty;
    }
}
