using System.Text.Json.Serialization;

namespace Welletec.Vertical.Polynom
{
    /// <summary>
    /// Объект классификатора с путём от корня (типы и идентификаторы предков).
    /// </summary>
    public class ClassificationObjectDto
    {
        [JsonPropertyName("objectId")]
        public int ObjectId { get; set; }

        [JsonPropertyName("typeId")]
        public int TypeId { get; set; }

        [JsonPropertyName("name")]
        public string Name { get; set; } = string.Empty;

        [JsonPropertyName("path")]
        public List<ObjectIdentifierDto> Path { get; set; } = new List<ObjectIdentifierDto>();
    }
}
