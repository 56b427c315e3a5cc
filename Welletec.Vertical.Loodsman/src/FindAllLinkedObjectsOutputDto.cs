namespace Welletec.Vertical.Loodsman
{
    using System;
    using System.Text.Json;
    using System.Text.Json.Serialization;

    /// <summary>
    /// Выходные данные метода для поиска всех объектов к которым есть связь.
    /// </summary>
    public partial class FindAllLinkedObjectsOutputDto
    {
        /// <summary>
        /// Gets or sets ID объекта.
        /// </summary>
        [JsonPropertyName("idVersion")]
        public int IdVersion { get; set; }

        /// <summary>
        /// Gets or sets ID типа объекта.
        /// </summary>
        [JsonPropertyName("idType")]
        public int IdType { get; set; }

        /// <summary>
        /// Gets or sets ID статуса объекта.
        /// </summary>
        [JsonPropertyName("idState")]
        public int IdState { get; set; }

        /// <summary>
        /// Gets or sets ID блокировки.
        /// </summary>
        [JsonPropertyName("idLock")]
        public int IdLock { get; set; }

        /// <summary>
        /// Gets or sets Уровень доступа к объекту.
        /// </summary>
        [JsonPropertyName("accessLevel")]
        public int AccessLevel { get; set; }

        /// <summary>
        /// Gets or sets Пометка объекта.
        /// </summary>
        [JsonPropertyName("label")]
        public int Label { get; set; }

        /// <summary>
        /// Gets or sets Флаг использования объекта.
        /// </summary>
        [JsonPropertyName("used")]
        public int Used { get; set; }

        /// <summary>
        /// Gets or sets Флаг, имеет ли пользователь доступ к родительскому объекту.
        /// </summary>
        [JsonPropertyName("parentAccessDenied")]
        public int ParentAccessDenied { get; set; }

        /// <summary>
        /// Gets or sets Флаг запрета блокировки родительского объекта.
        /// </summary>
        [JsonPropertyName("parentLockDenied")]
        public int ParentLockDenied { get; set; }

        /// <summary>
        /// Gets or sets Имя продукта объекта.
        /// </summary>
        [JsonPropertyName("product")]
        public string Product { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets Имя версии объекта.
        /// </summary>
        [JsonPropertyName("version")]
        public string Version { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets Имя пометки объекта.
        /// </summary>
        [JsonPropertyName("labelName")]
        public string LabelName { get; set; } = string.Empty;
    }
}
