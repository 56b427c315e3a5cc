using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman
{
    /// <summary>
    /// Данные об ПЭД
    /// </summary>
    public class GetLinkAttrFor2Mode3OutputDto
    {
        /// <summary>
        /// ИД Системного Атрибута
        /// </summary>
         [JsonPropertyName("attributeId")]
        public int AttributeId { get; set; }

        /// <summary>
        /// Название атрибута
        /// </summary>
         [JsonPropertyName("attributeName")]
        public string AttributeName { get; set; }

        /// <summary>
        /// Тип Системного Атрибута
        /// </summary>
         [JsonPropertyName("attributeType")]
        public int AttributeType { get; set; }

        /// <summary>
        /// Значение по умолчанию для Системного Атрибута
        /// </summary>
         [JsonPropertyName("attributeDefaultValue")]
        public string AttributeDefaultValue { get; set; }

        /// <summary>
        /// Значение списка допустимых значений для Системного Атрибута
        /// </summary>
         [JsonPropertyName("list")]
        public string List { get; set; }

        /// <summary>
        /// Является ли системным [1 - Да, 0 - нет]
        /// </summary>
         [JsonPropertyName("isSystem")]
        public int IsSystem { get; set; }

        /// <summary>
        /// Уровень доступа
        /// </summary>
         [JsonPropertyName("accessLevel")]
        public int AccessLevel { get; set; }

        /// <summary>
        /// Только элементы списка [1 - Да, 0 - нет]
        /// </summary>
         [JsonPropertyName("onlyListItems")]
        public int OnlyListItems { get; set; }

        /// <summary>
        /// Карта [1 - Да, 0 - нет]
        /// </summary>
         [JsonPropertyName("isMapBo")]
        public int IsMapBo { get; set; }

        /// <summary>
        /// Будет[1]/не будет[0] скопирован при создании новой версии
        /// </summary>
         [JsonPropertyName("copyOnCreateVersion")]
        public int CopyOnCreateVersion { get; set; }

        /// <summary>
        /// Будет[1]/не будет[0] скопирован при создании копии
        /// </summary>
         [JsonPropertyName("copyOnCreateCopy")]
        public int CopyOnCreateCopy { get; set; }

        /// <summary>
        /// Идентификатор состояния, к которому относится ПЭД (0 - если ПЭД не привязан к состояниям)
        /// </summary>
         [JsonPropertyName("stateId")]
        public int StateId { get; set; }

        /// <summary>
        /// Название состояния
        /// </summary>
         [JsonPropertyName("stateName")]
        public string StateName { get; set; }

        /// <summary>
        /// Уровень доступа роли составного объекта к атрибуту привязанного типа
        /// </summary>
         [JsonPropertyName("accessLevelByRole")]
        public int AccessLevelByRole { get; set; }
    }
}
