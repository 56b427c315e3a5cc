namespace Welletec.Vertical.Loodsman
{
    using System.Text.Json;
    using System.Text.Json.Serialization;

    /// <summary>
    /// Входные данные для метода поиска объектов в контексте.
    /// </summary>
    public partial class FindObjectsInContext2InputDto
    {
        /// <summary>
        /// Gets or sets Параметр поиска.
        /// </summary>
        [JsonPropertyName("parameter")]
        public int Parameter { get; set; }

        /// <summary>
        /// Gets or sets Контекст.
        /// </summary>
        [JsonPropertyName("context")]
        public string Context { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets Схема поиска.
        /// </summary>
        [JsonPropertyName("schemeSearch")]
        public string SchemeSearch { get; set; } = string.Empty;
    }
}
