using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman
{
    /// <summary>
    /// Связанные объекты объекта
    /// </summary>
    public class GetLObjsOutputDto
    {
        /// <summary>
        /// Ид свзании
        /// </summary>
        [JsonPropertyName("linkId")]
        public int LinkId { get; set; }

        /// <summary>
        /// Ид объекта
        /// </summary>
        [JsonPropertyName("versionId")]
        public int VersionId { get; set; }

        /// <summary>
        /// Ид типа объекта
        /// </summary>
        [JsonPropertyName("typeId")]
        public int TypeId { get; set; }

        /// <summary>
        /// Головной ид
        /// </summary>
        [JsonPropertyName("mainId")]
        public int MainId { get; set; }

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
        /// Ид состояния
        /// </summary>
        [JsonPropertyName("stateId")]
        public int StateId { get; set; }

        /// <summary>
        /// Ид типа связи
        /// </summary>
        [JsonPropertyName("linkTypeId")]
        public int LinkTypeId { get; set; }

        /// <summary>
        /// Наименьшее количестсво объекта для связи
        /// </summary>
        [JsonPropertyName("minQuantity")]
        public double? MinQuantity { get; set; }

        /// <summary>
        /// Наибольшее количестсво объекта для связи
        /// </summary>
        [JsonPropertyName("maxQuantity")]
        public double? MaxQuantity { get; set; }

        /// <summary>
        /// Уровень доступа
        /// </summary>
        [JsonPropertyName("accessLevel")]
        public int AccessLevel { get; set; }

        /// <summary>
        /// Код объекта блокировки
        /// </summary>
        [JsonPropertyName("lockId")]
        public int LockId { get; set; }
        /// <summary>
        /// Новый[1]Старый[0] объект
        /// </summary>
        [JsonPropertyName("isNew")]
        public int IsNew { get; set; }
        /// <summary>
        /// Порядок связи
        /// </summary>
        [JsonPropertyName("linkOrder")]
        public int? LinkOrder { get; set; }
    }
}
