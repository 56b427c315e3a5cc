using System.Text.Json.Serialization;

namespace Welletec.Vertical.Web
{
    /// <summary>
    /// Модель ответа для создания дочерних объектов
    /// </summary>
    public class CreateObjectLinkResponseDto
    {
        /// <summary>
        /// Созданные объекты
        /// </summary>
        [JsonPropertyName("links")]
        public IReadOnlyList<Core.TechObjectsLinkDto>? Links { get; set; }

        /// <summary>
        /// Ошибки по созданию объектов
        /// </summary>
        [JsonPropertyName("errors")]
        public IReadOnlyList<CreateObjectLinkErrorDto>? Errors { get; set; }
    }
}
