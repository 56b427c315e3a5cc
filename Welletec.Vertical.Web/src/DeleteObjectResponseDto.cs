using Welletec.Vertical.Core;
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Web
{
    /// <summary>
    /// Модель ответа на запрос на удаление объекта
    /// </summary>
    public class DeleteObjectResponseDto
    {
        /// <summary>
        /// Объект
        /// </summary>
        [JsonPropertyName("object")]
        public TechObjectDto? Object { get; set; }

        /// <summary>
        /// Был ли удалён
        /// </summary>
        [JsonPropertyName("wasDelete")]
        public bool WasDelete { get; set; }

        /// <summary>
        /// Ошибки по удалению объекта
        /// </summary>
        [JsonPropertyName("errorsMessages")]
        public List<string> ErrorsMessages { get; set; } = new List<string>();
    }

}
