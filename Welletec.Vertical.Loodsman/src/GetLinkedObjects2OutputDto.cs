using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman
{
    /// <summary>
    /// Привязанные объекты
    /// </summary>
    public class GetLinkedObjects2OutputDto
    {
        /// <summary>
        /// Ид связи
        /// </summary>
        [JsonPropertyName("linkId")]
        public int LinkId { get; set; }

        /// <summary>
        /// Ид версии связанного объекта
        /// </summary>
        [JsonPropertyName("versionId")]
        public int VersionId { get; set; }

        /// <summary>
        /// Признак того, что связь дочерняя (1) или родительская (0)
        /// </summary>
        [JsonPropertyName("typeOrder")]
        public int TypeOrder { get; set; }

        /// <summary>
        /// Ид типа объекта для query-параметра idtype
        /// </summary>
        [JsonPropertyName("typeId")]
        public int TypeId { get; set; }

        /// <summary>
        /// Ид состояния объекта
        /// </summary>
        [JsonPropertyName("stateId")]
        public int StateId { get; set; }

        /// <summary>
        /// Признак свобод[0]/стан[1] связи
        /// </summary>
        [JsonPropertyName("revision")]
        public int Revision { get; set; }

        /// <summary>
        /// Минимальное количество объекта для связи
        /// </summary>
        [JsonPropertyName("minQuantity")]
        public double? MinQuantity { get; set; }
        /// <summary>
        /// Максимальное количество объекта для связи
        /// </summary>
        [JsonPropertyName("maxQuantity")]
        public double? MaxQuantity { get; set; }
        /// <summary>
        /// Ид объекта блокировки
        /// </summary>
        [JsonPropertyName("lockId")]
        public int LockId { get; set; }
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
        /// Идентификатор единиц измерения
        /// </summary>
        [JsonPropertyName("unitGuid")]
        public string UnitGuid { get; set; } = string.Empty;

        /// <summary>
        /// Нумерация
        /// </summary>
        [JsonPropertyName("labelName")]
        public string LabelName { get; set; } = string.Empty;
        /// <summary> NEW UUID </summary>
        [JsonPropertyName("guid")]
        public string Guid { get; set; } = string.Empty;
    }
}
