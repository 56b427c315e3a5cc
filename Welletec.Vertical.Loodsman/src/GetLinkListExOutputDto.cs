using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman
{
    /// <summary>
    /// Информация о ссылке
    /// </summary>
    public class GetLinkListExOutputDto
    {
        /// <summary>
        /// Ид типа родительского объекта
        /// </summary>
        [JsonPropertyName("parentTypeId")]
        public int ParentTypeId { get; set; }
        /// <summary>
        /// Имя родительского типа
        /// </summary>
        [JsonPropertyName("parentTypeName")]
        public string ParentTypeName { get; set; } = string.Empty;
        /// <summary>
        /// Ид типа дочернего объекта
        /// </summary>
        [JsonPropertyName("childTypeId")]
        public int ChildTypeId { get; set; }
        /// <summary>
        /// Имя дочернего типа
        /// </summary>
        [JsonPropertyName("childTypeName")]
        public string ChildTypeName { get; set; } = string.Empty;
        /// <summary>
        /// Имя альяса дочернего типа
        /// </summary>
        [JsonPropertyName("childTypeAlias")]
        public string ChildTypeAlias { get; set; } = string.Empty;
        /// <summary>
        /// Ид типа связи
        /// </summary>
        [JsonPropertyName("linkTypeId")]
        public int LinkTypeId { get; set; }
        /// <summary>
        /// Вид ссылки: прямая/обратная
        /// </summary>
        [JsonPropertyName("linkTypeKind")]
        public int LinkTypeKind { get; set; }
        /// <summary>
        /// Имя типа связи
        /// </summary>
        [JsonPropertyName("linkTypeName")]
        public string LinkTypeName { get; set; } = string.Empty;
        /// <summary>
        /// Обратное имя типа связи
        /// </summary>
        [JsonPropertyName("linkTypeInverseName")]
        public string LinkTypeInverseName { get; set; } = string.Empty;
        /// <summary>
        /// Направление типа связи.
        /// </summary>
        [JsonPropertyName("linkTypeDirection")]
        public int LinkTypeDirection { get; set; }
        /// <summary>
        /// Количественная связь или нет
        /// </summary>
        [JsonPropertyName("isQuantity")]
        public int IsQuantity { get; set; }
        /// <summary>
        /// Карта
        /// </summary>
        [JsonPropertyName("isMapBo")]
        public int IsMapBo { get; set; }
        /// <summary>
        /// Унаследован или нет
        /// </summary>
        [JsonPropertyName("inherited")]
        public int Inherited { get; set; }
        /// <summary>
        /// Правило создания связи
        /// </summary>
        [JsonPropertyName("typesLinkRule")]
        public int TypesLinkRule { get; set; }
        /// <summary>
        /// Указывает, установлены или нет права связи
        /// </summary>
        [JsonPropertyName("isTransRight")]
        public int IsTransRight { get; set; }
        /// <summary>
        /// Альяс типа связи
        /// </summary>
        [JsonPropertyName("linkAlias")]
        public string LinkAlias { get; set; } = string.Empty;
        /// <summary>
        /// Мета-тип
        /// </summary>
        [JsonPropertyName("linkMetaType")]
        public int LinkMetaType { get; set; }
        /// <summary>
        /// Является ли структурной
        /// </summary>
        [JsonPropertyName("isStructural")]
        public int IsStructural { get; set; }
        /// <summary>
        /// Действие при создании новой версии объекта
        /// </summary>
        [JsonPropertyName("actionOnCreateVersion")]
        public int ActionOnCreateVersion { get; set; }
        /// <summary>
        /// Действие при создании копии объекта
        /// </summary>
        [JsonPropertyName("actionOnCreateCopy")]
        public int ActionOnCreateCopy { get; set; }
    }
}
