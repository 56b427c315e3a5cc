using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman
{
    /// <summary>
    /// Звено пути: версия, тип связи к ней и уровень (0 - исходная версия).
    /// </summary>
    public class FindPathOutputDto
    {
        [JsonPropertyName("idVersion")]
        public int IdVersion { get; set; }

        [JsonPropertyName("linkType")]
        public string LinkType { get; set; } = string.Empty;

        [JsonPropertyName("level")]
        public int Level { get; set; }
    }
}
