using System.Text.Json.Serialization;

namespace Welletec.Vertical.Web
{
    /// <summary>
    /// Модель запроса на проверку существования объекта
    /// </summary>
    public record ExistsObjectRequestDto
    {
        /// <summary>
        /// Id типа объекта
        /// </summary>
        [JsonPropertyName("typeId")]
        public int TypeId { get; set; }

        /// <summary>
        /// Наименование объекта
        /// </summary>
        [JsonPropertyName("name")]
        public string Name { get; set; } = string.Empty;
    }
}
