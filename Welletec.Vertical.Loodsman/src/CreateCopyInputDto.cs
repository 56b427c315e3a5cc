namespace Welletec.Vertical.Loodsman
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Text.Json;
    using System.Text.Json.Serialization;

    /// <summary>
    /// Входные данные для создания копии БО.
    /// </summary>
    public partial class CreateCopyInputDto
    {
        /// <summary>
        /// Gets or sets Имя продукта создаваемой копии БО.
        /// </summary>
        [JsonPropertyName("productName")]
        public string ProductName { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets Имя статуса.
        /// </summary>
        [JsonPropertyName("stateName")]
        public string StateName { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets Список файлов.
        /// </summary>
        [JsonPropertyName("fileList")]
        public ICollection<FileInfo> FileList { get; set; } = new List<FileInfo>();

        /// <summary>
        /// Gets or sets ID оригинальной версии БО.
        /// </summary>
        [JsonPropertyName("versionId")]
        public int VersionId { get; set; }

        /// <summary>
        /// Gets or sets Параметры создания копии.
        /// </summary>
        [JsonPropertyName("params")]
        public int Params { get; set; }
    }
}
