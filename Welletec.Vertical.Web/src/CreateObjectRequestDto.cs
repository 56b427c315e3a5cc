using System.Text.Json.Serialization;

namespace Welletec.Vertical.Web
{
    /// <summary>
    /// Модель запроса для создания объекта
    /// </summary>
    public record CreateObjectRequestDto
    {
        /// <summary>
        /// Id типа объекта
        /// </summary>
        [JsonPropertyName("typeId")]
        public int TypeId { get; set; }

        /// <summary>
        /// Наименование
        /// </summary>
        [JsonPropertyName("name")]
        public string Name { get; set; } = string.Empty;
    }
}
