namespace Welletec.Vertical.Loodsman
{
    using System.Text.Json;
    using System.Text.Json.Serialization;

    /// <summary>
    /// Описание файла.
    /// </summary>
    public partial class FileInfo
    {
        /// <summary>
        /// Gets or sets Имя файла.
        /// </summary>
        [JsonPropertyName("filename")]
        public string Filename { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets Имя файла на диске.
        /// </summary>
        [JsonPropertyName("localname")]
        public string Localname { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets Устанавливаемое имя файла.
        /// </summary>
        [JsonPropertyName("newFilename")]
        public string NewFilename { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets Устанавливаемое имя файла на диске.
        /// </summary>
        [JsonPropertyName("newLocalname")]
        public string NewLocalname { get; set; } = string.Empty;
    }
}
