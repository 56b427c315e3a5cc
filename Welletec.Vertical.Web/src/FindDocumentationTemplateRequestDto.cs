using System.Text.Json.Serialization;

namespace Welletec.Vertical.Web
{
    /// <summary>
    /// Модель запроса поиска шаблонов.
    /// </summary>
    public class FindDocumentationTemplateRequestDto
    {
        /// <summary>
        /// Наименование шаблона.
        /// </summary>
        [JsonPropertyName("name")]
        public string? Name { get; set; }

        /// <summary>
        /// Ключ шаблона.
        /// </summary>
        [JsonPropertyName("key")]
        public Guid? Key { get; set; }
    }
}
