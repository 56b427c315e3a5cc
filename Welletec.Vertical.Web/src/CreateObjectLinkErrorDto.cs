using System.Text.Json.Serialization;

namespace Welletec.Vertical.Web
{

    /// <summary>
    /// Модель ошибки создания связи.
    /// </summary>
    public class CreateObjectLinkErrorDto
    {

        /// <summary>
        /// Идентификатор объекта, для которого не удалось создать связь.
        /// </summary>
        [JsonPropertyName("childId")]
        public int ChildId { get; set; }

        /// <summary>
        /// Код статуса ответа HTTP.
        /// </summary>
        [JsonPropertyName("statusCode")]
        public int StatusCode { get; set; }

        /// <summary>
        /// Сообщение об ошибке.
        /// </summary>
        [JsonPropertyName("message")]
        public string Message { get; set; } = string.Empty;
    }
}
