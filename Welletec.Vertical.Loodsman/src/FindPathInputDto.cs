using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman
{
    /// <summary>
    /// Версия, от которой ищется путь, и идентификатор объекта-контекста.
    /// </summary>
    public class FindPathInputDto
    {
        [JsonPropertyName("idVersion")]
        public int IdVersion { get; set; }

        [JsonPropertyName("context")]
        public string Context { get; set; } = string.Empty;
    }
}
