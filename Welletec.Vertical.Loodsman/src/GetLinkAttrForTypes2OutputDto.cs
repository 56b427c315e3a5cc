using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman
{
    /// <summary>
    /// Aтрибут объекта справочника
    /// </summary>
    public class GetLinkAttrForTypes2OutputDto
    {
        /// <summary>
        /// Ид
        /// </summary>
        [JsonPropertyName("id")]
        public int Id { get; set; }

        /// <summary>
        /// Тип
        /// </summary>
        [JsonPropertyName("attrType")]
        public int AttrType { get; set; }

        /// <summary>
        /// Системный [1]/несистемный[0]
        /// </summary>
        [JsonPropertyName("system")]
        public int System { get; set; }

        /// <summary>
        /// Имя
        /// </summary>
        [JsonPropertyName("name")]
        public string Name { get; set; } = string.Empty;

        /// <summary>
        /// Значение по умолчанию
        /// </summary>
        [JsonPropertyName("default")]
        public string Default { get; set; } = string.Empty;

        /// <summary>
        /// Список возможных значений
        /// </summary>
        [JsonPropertyName("list")]
        public string List { get; set; } = string.Empty;

        /// <summary>
        /// Уровень доступа
        /// </summary>
        [JsonPropertyName("accessLevel")]
        public int AccessLevel { get; set; }

        /// <summary>
        /// Только элементы списка
        /// </summary>
        [JsonPropertyName("onlyListItems")]
        public int OnlyListItems { get; set; }

        /// <summary>
        /// Является картой
        /// </summary>
        [JsonPropertyName("isMapBo")]
        public int IsMapBo { get; set; }

        /// <summary>
        /// Скопирован при создании новой версии
        /// </summary>
        [JsonPropertyName("onCreateVersion")]
        public int OnCreateVersion { get; set; }

        /// <summary>
        /// Скопирован при создании копии
        /// </summary>
        [JsonPropertyName("onCreateCopy")]
        public int OnCreateCopy { get; set; }

        /// <summary>
        /// Переопределён или нет
        /// </summary>
        [JsonPropertyName("isOverride")]
        public int IsOverride { get; set; }
    }
}
