using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman
{
    /// <summary>
    /// Привязанные объекты
    /// </summary>
    public class GetLinkedFast2OutputDto
    {
        /// <summary>
        /// Ид версии связанного объекта
        /// </summary>
        [JsonPropertyName("idVersion")]
        public int IdVersion { get; set; }

        /// <summary>
        /// Ид типа связанного объекта
        /// </summary>
        [JsonPropertyName("idType")]
        public int IdType { get; set; }

        /// <summary>
        /// Идентификатор состояния
        /// </summary>
        [JsonPropertyName("idState")]
        public int IdState { get; set; }

        /// <summary>
        /// Относится или нет связь к типовым документам (0 - нет, в противном случае - номер документа)
        /// </summary>
        [JsonPropertyName("document")]
        public int Document { get; set; }

        /// <summary>
        /// Продукт
        /// </summary>
        [JsonPropertyName("product")]
        public string Product { get; set; } = string.Empty;

        /// <summary>
        /// Версия объекта
        /// </summary>
        [JsonPropertyName("version")]
        public string Version { get; set; } = string.Empty;

        /// <summary>
        /// Минимальное количество объекта
        /// </summary>
        [JsonPropertyName("minQuantity")]
        public double? MinQuantity { get; set; }

        /// <summary>
        /// Максимальное количество объекта
        /// </summary>
        [JsonPropertyName("maxQuantity")]
        public double? MaxQuantity { get; set; }

        /// <summary>
        /// Уровень доступа
        /// </summary>
        [JsonPropertyName("accessLevel")]
        public int AccessLevel { get; set; }

        /// <summary>
        /// Нумерация
        /// </summary>
        [JsonPropertyName("label")]
        public int Label { get; set; }

        /// <summary>
        /// Ид
        /// </summary>
        [JsonPropertyName("labelName")]
        public string LabelName { get; set; } = string.Empty;

        /// <summary>
        /// Блокировка
        /// </summary>
        [JsonPropertyName("idLock")]
        public int IdLock { get; set; }

        /// <summary>
        /// Идентификатор единиц измерения
        /// </summary>
        [JsonPropertyName("idUnit")]
        public string IdUnit { get; set; } = string.Empty;
        /// <summary>
        /// Идентификатор единиц измерения
        /// </summary>
        [JsonPropertyName("idMeasure")]
        public string IdMeasure { get; set; } = string.Empty;

        /// <summary>
        /// Минимальное количество объектов расчётное
        /// </summary>
        [JsonPropertyName("minCalc")]
        public double MinCalc { get; set; }

        /// <summary>
        /// Максимальное количество объектов расчётное
        /// </summary>
        [JsonPropertyName("maxCalc")]
        public double MaxCalc { get; set; }

        /// <summary>
        /// Единицы измерения
        /// </summary>
        [JsonPropertyName("unit")]
        public string Unit { get; set; } = string.Empty;

        /// <summary>
        /// Единицы измерения
        /// </summary>
        [JsonPropertyName("measure")]
        public string Measure { get; set; } = string.Empty;
    
        /// <summary>
        /// Ид связи
        /// </summary>
        [JsonPropertyName("idLink")]
        public string IdLink { get; set; } = string.Empty;
    }
}
