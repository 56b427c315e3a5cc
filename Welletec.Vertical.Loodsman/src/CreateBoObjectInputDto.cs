/*
 * JSON input for creating a business object from a classifier location and a type, with a flag for
 * links.
 */
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman
{
    /// <summary>
    /// Создание бизнес-объекта по расположению в классификаторе.
    /// </summary>
    public class CreateBoObjectInputDto
    {
        [JsonPropertyName("location")]
        public string Location { get; set; } = string.Empty;

        [JsonPropertyName("type")]
        public string Type { get; set; } = string.Empty;

        [JsonPropertyName("withLinks")]
        public bool WithLinks { get; set; }

        /// <summary>
        /// This is the only nullable field, so it stays null when unset and is written as JSON null
        /// by default.
        /// </summary>
        [JsonPropertyName("manyToOneProduct")]
        public string? ManyToOneProduct { get; set; }
    }
}
