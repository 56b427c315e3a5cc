namespace Welletec.Vertical.Loodsman
{
    using System;
    using System.Text.Json;
    using System.Text.Json.Serialization;

    /// <summary>
    /// Выходные данные при проверке имени файла.
    /// </summary>
    public partial class CheckFileNameExOutputDto
    {
        /// <summary>
        /// Gets or sets ID файла.
        /// </summary>
        [JsonPropertyName("idFile")]
        public int IdFile { get; set; }

        /// <summary>
        /// Gets or sets ID документа.
        /// </summary>
        [JsonPropertyName("idDocument")]
        public int IdDocument { get; set; }

        /// <summary>
        /// Gets or sets Размер файла.
        /// </summary>
        [JsonPropertyName("oldSize")]
        public int OldSize { get; set; }

        /// <summary>
        /// Gets or sets CRC файла.
        /// </summary>
        [JsonPropertyName("oldCrc")]
        public int OldCrc { get; set; }

        /// <summary>
        /// Gets or sets Дата создания файла.
        /// </summary>
        [JsonPropertyName("dateOfCreate")]
        public DateTimeOffset DateOfCreate { get; set; }

        /// <summary>
        /// Gets or sets Дата модификации файла.
        /// </summary>
        [JsonPropertyName("modified")]
        public DateTimeOffset Modified { get; set; }

        /// <summary>
        /// Gets or sets ID блокировки.
        /// </summary>
        [JsonPropertyName("idLock")]
        public int IdLock { get; set; }

        /// <summary>
        /// Gets or sets Признак "Done".
        /// </summary>
        [JsonPropertyName("done")]
        public int Done { get; set; }

        /// <summary>
        /// Gets or sets Тип файла.
        /// </summary>
        [JsonPropertyName("type")]
        public string Type { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets Продукт.
        /// </summary>
        [JsonPropertyName("product")]
        public string Product { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets Версия.
        /// </summary>
        [JsonPropertyName("version")]
        public string Version { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets Имя файла.
        /// </summary>
        [JsonPropertyName("oldName")]
        public string OldName { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets Имя файла на диске.
        /// </summary>
        [JsonPropertyName("oldLocalname")]
        public string OldLocalname { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets Входящее имя файла.
        /// </summary>
        [JsonPropertyName("newName")]
        public string NewName { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets Новое имя файла на диске.
        /// </summary>
        [JsonPropertyName("newLocalname")]
        public string NewLocalname { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets Имя пользователя.
        /// </summary>
        [JsonPropertyName("username")]
        public string Username { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets Полное имя пользователя.
        /// </summary>
        [JsonPropertyName("fullname")]
        public string Fullname { get; set; } = string.Empty;
    }
}
