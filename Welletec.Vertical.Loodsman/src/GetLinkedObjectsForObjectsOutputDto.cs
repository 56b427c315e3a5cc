using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman
{
    /// <summary>
    /// Привязанные объекты
    /// </summary>
    public class GetLinkedObjectsForObjectsOutputDto
    {
        /// <summary>
        /// Ид связи
        /// </summary>
        [JsonPropertyName("idLink")]
        public int IdLink { get; set; }

        /// <summary>
        /// Ид типа связи
        /// </summary>
        [JsonPropertyName("idLinkType")]
        public int IdLinkType { get; set; }

        /// <summary>
        /// Идентификатор состояния
        /// </summary>
        [JsonPropertyName("idState")]
        public int IdState { get; set; }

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
        /// Ид типа связанного объекта
        /// </summary>
        [JsonPropertyName("idType")]
        public int IdType { get; set; }

        /// <summary>
        /// Ид типа дочернего объекта
        /// </summary>
        [JsonPropertyName("idChild")]
        public int IdChild { get; set; }
        /// <summary>
        /// Ид типа родительского объекта
        /// </summary>
        [JsonPropertyName("idParent")]
        public int IdParent { get; set; }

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
        /// Нумерация объектов
        /// </summary>
        [JsonPropertyName("label")]
        public int Label { get; set; }
        /// <summary>
        /// Ид нумерации
        /// </summary>
        [JsonPropertyName("labelName")]
        public string LabelName { get; set; } = string.Empty;

        /// <summary>
        /// Ид объекта блокировки
        /// </summary>
        [JsonPropertyName("idLock")]
        public int IdLock { get; set; }

        /// <summary>
        /// Атрибут
        /// </summary>
        [JsonPropertyName("linkTypeName")]
        public string LinkTypeName { get; set; } = string.Empty;

        /// <summary>
        /// Идентификатор ссылки на документ
        /// </summary>
        [JsonPropertyName("document")]
        public int Document { get; set; }

        /// <summary>
        /// Идентификатор тип ЕИ
        /// </summary>
        [JsonPropertyName("idUnit")]
        public string IdUnit { get; set; } = string.Empty;

        /// <summary>
        /// Единица измерения.
        /// </summary>
        [JsonPropertyName("unit")]
        public string Unit { get; set; } = string.Empty;

        /// <summary>
        /// Рассчетное минимальное количество
        /// </summary>
        [JsonPropertyName("minCalc")]
        public double MinCalc { get; set; }

        /// <summary>
        /// Рассчетное максимальное количество
        /// </summary>
        [JsonPropertyName("maxCalc")]
        public double MaxCalc { get; set; }

        /// <summary>
        /// Идентификатор системной ЕИ
        /// </summary>
        [JsonPropertyName("idMeasure")]
        public string IdMeasure { get; set; } = string.Empty;

        /// <summary>
        /// Системная ЕИ
        /// </summary>
        [JsonPropertyName("measure")]
        public string Measure { get; set; } = string.Empty;
    }
}
