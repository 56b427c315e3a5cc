/*
 * Binds one object configuration, an integer id and a name, from JSON; a missing name stays an
 * empty string.
 */
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman
{
    /// <summary>
    /// Конфигурация объекта.
    /// </summary>
    public class GetObjectConfigListOutputDto
    {
        [JsonPropertyName("id")]
        public int Id { get; set; }

        [JsonPropertyName("name")]
        public string Name { get; set; } = string.Empty;
    }
}
