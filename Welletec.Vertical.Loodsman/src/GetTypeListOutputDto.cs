/*
 * Binds one object type from JSON. Document is carried as an integer, not a bool, so compare it
 * with numbers.
 */
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman
{
    /// <summary>
    /// Тип объекта.
    /// </summary>
    public class GetTypeListOutputDto
    {
        [JsonPropertyName("id")]
        public int Id { get; set; }

        [JsonPropertyName("name")]
        public string Name { get; set; } = string.Empty;

        [JsonPropertyName("document")]
        public int Document { get; set; }
    }
}
