using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman
{
    /// <summary>
    /// Свойства атрибута [Измерение] отвечающие за переопределение единиц измерений на уровне типа
    /// </summary>
    public class GetOverrideTypeAndAttributeMeasurementOutputDto
    {
        /// <summary>
        /// Название типа объекта
        /// </summary>
        [JsonPropertyName("typeName")]
        public string TypeName { get; set; } = string.Empty;

        /// <summary>
        /// Название атрибута
        /// </summary>
        [JsonPropertyName("attributeName")]
        public string AttributeName { get; set; } = string.Empty;

        /// <summary>
        /// Уникальный Id выбранной системной единицы измерения
        /// </summary>
        [JsonPropertyName("measureGuid")]
        public string MeasureGuid { get; set; } = string.Empty;

        /// <summary>
        /// Название установленной единицы измерения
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
    }
}
