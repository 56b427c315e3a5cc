/*
 * Binds one object state from JSON: its id, its name and an optional icon. The icon is read from a
 * base64 string and is left null when absent.
 */
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman
{
    /// <summary>
    /// Состояние объекта.
    /// </summary>
    public class GetStateListOutputDto
    {
        [JsonPropertyName("id")]
        public int Id { get; set; }

        [JsonPropertyName("name")]
        public string Name { get; set; } = string.Empty;

        [JsonPropertyName("icon")]
        public byte[]? Icon { get; set; }
    }
}
