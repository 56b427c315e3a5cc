using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman
{
    /// <summary>
    /// Состояние типа (режим 3); IsDefault 1 - состояние по умолчанию.
    /// </summary>
    public class GetInfoAboutTypeMode3OutputDto
    {
        [JsonPropertyName("name")]
        public string Name { get; set; } = string.Empty;

        [JsonPropertyName("isDefault")]
        public int IsDefault { get; set; }
    }
}
