using System.Text.Json.Serialization;

namespace Welletec.Vertical.Web
{
    /// <summary>
    /// Модель запроса для создания дочерних объектов
    /// </summary>
    public record CreateObjectLinkRequestDto
    {
        /// <summary>
        /// Id родительского объекта
        /// </summary>
        [JsonPropertyName("parentId")]
        public int ParentId { get; set; }

        /// <summary>
        /// Id объектов, для которых создаём дочерние
        /// </summary>
        [JsonPropertyName("childIds")]
        public List<int> ChildIds { get; set; } = new List<int>();

        /// <summary>
        /// Id типа линка.
        /// </summary>
        [JsonPropertyName("linkTypeId")]
        public int LinkTypeId { get; set; }

        /// <summary>
        /// Признак того, что создаётся копия.
        /// </summary>
        [JsonPropertyName("prototypeLinkId")]
        public int? PrototypeLinkId { get; set; }

        /// <summary>
        /// Фильтр VQL
        /// </summary>
        [JsonPropertyName("filter")]
        public string Filter { get; set; } = string.Empty;
    }
}
