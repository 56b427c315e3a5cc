using Welletec.Vertical.Core;
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Web
{
    /// <summary>
    /// Модель ответа на запрос на создание варианта тех процесса
    /// </summary>
    public class CreateTechnologyVariantResponseDto {
        /// <summary>
        /// Созданный объект
        /// </summary>
        [JsonPropertyName("object")]
        public TechObjectDto? Object { get; set; }

        /// <summary>
        /// Ошибки по созданию объекта
        /// </summary>
        [JsonPropertyName("errorsMessages")]
        public List<string> ErrorsMessages { get; set; } = new List<string>();
    }
}
