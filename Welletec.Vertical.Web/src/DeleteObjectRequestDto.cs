using System.Text.Json.Serialization;

namespace Welletec.Vertical.Web
{
    /// <summary>
    /// Модель запроса для удаления объекта
    /// </summary>
    public record DeleteObjectRequestDto
    {
        /// <summary>
        /// Id объекта
        /// </summary>
        [JsonPropertyName("objectId")]
        public int ObjectId { get; set; }

        /// <summary>
        /// Id родительского объекта
        /// </summary>
        [JsonPropertyName("parentId")]
        public int? ParentId { get; set; }

        /// <summary>
        /// Id линка
        /// </summary>
        [JsonPropertyName("linkId")]
        public int? LinkId { get; set; }

        /// <summary>
        /// Фильтр VQL
        /// </summary>
        [JsonPropertyName("filter")]
        public string Filter { get; set; } = string.Empty;
    }
}
