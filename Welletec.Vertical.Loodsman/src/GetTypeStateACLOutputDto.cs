using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman
{
    /// <summary>
    /// Права роли на тип в состоянии (1 - разрешено).
    /// </summary>
    public class GetTypeStateACLOutputDto
    {
        [JsonPropertyName("name")]
        public string Name { get; set; } = string.Empty;

        [JsonPropertyName("allowCreate")]
        public int AllowCreate { get; set; }

        [JsonPropertyName("allowDelete")]
        public int AllowDelete { get; set; }
    }
}
