using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman
{
    /// <summary>
    /// Свойства атрибута связи [Измерение] отвечающие за переопределение единиц измерений на уровне типа
    /// </summary>
    public class GetOverrideTypeAndLinkAttrMeasurementOutputDto
    {
        /// <summary>
        /// Идентификатор типа связи
        /// </summary>
        [JsonPropertyName("typeTypeLinkId")]
        public int TypeTypeLinkId { get; set; }

        /// <summary>
        /// Идентификатор атрибута
        /// </summary>
        [JsonPropertyName("attributeId")]
        public int AttributeId { get; set; }
        
        /// <summary>
        /// Уникальный Id выбранной системной единицы измерения
        /// </summary>
        [JsonPropertyName("measureGuid")]
        public string MeasureGuid { get; set; } = string.Empty;

        /// <summary>
        /// Название установленной системной единицы измерения
        /// </summary>
        [JsonPropertyName("measureName")]
        public string MeasureName { get; set; } = string.Empty;

        /// <summary>
        /// Id выбранной системной единицы измерения
        /// </summary>
        [JsonPropertyName("measureId")]
        public int MeasureId { get; set; }

        /// <summary>
        /// Является единица измерения системной по умолчанию, или выбрана пользователем
        /// </summary>
        [JsonPropertyName("measureIsDefault")]
        public bool MeasureIsDefault { get; set; }

        /// <summary>
        /// Является атрибут переопределённым или нет
        /// </summary>
        [JsonPropertyName("isOverride")]
        public bool IsOverride { get; set; }

        /// <summary>
        /// Идентификатор таблицы общих свойств атрибутов связи в БД
        /// </summary>
        [JsonPropertyName("typeTypeAttributeLinkId")]
        public int TypeTypeAttributeLinkId { get; set; }

        /// <summary>
        /// Название атрибута
        /// </summary>
        [JsonPropertyName("attributeName")]
        public string AttributeName { get; set; } = string.Empty;
    }
}
