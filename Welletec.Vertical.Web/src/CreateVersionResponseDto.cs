using Welletec.Vertical.Core;
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Web
{
    /// <summary>
    /// Модель ответа на запрос на создание версии объекта
    /// </summary>
    public record CreateVersionResponseDto
    {
        /// <summary>
        /// Исходный объект
        /// </summary>
        [JsonPropertyName("initialObject")]
        public TechObjectDto? InitialObject { get; set; }

        /// <summary>
        /// Id новых линков
        /// </summary>
        [JsonPropertyName("linkIds")]
        public List<int>? LinkIds { get; set; }

        /// <summary>
        /// Новая версия объекта
        /// </summary>
        [JsonPropertyName("targetObject")]
        public TechObjectDto? TargetObject { get; set; } = new TechObjectDto();
    }
}
