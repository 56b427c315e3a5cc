using System.Text.Json.Serialization;

namespace Welletec.Vertical.Polynom
{
    /// <summary>
    /// Тип и идентификатор объекта Полинома.
    /// </summary>
    public class ObjectIdentifierDto
    {
        [JsonPropertyName("typeId")]
        public int TypeId { get; set; }

        [JsonPropertyName("objectId")]
        public int ObjectId { get; set; }
    }
}
