namespace Welletec.Vertical.Loodsman
{
    using System.Text.Json;
    using System.Text.Json.Serialization;

    /// <summary>
    /// Входные данные для метода для отвязывания объекта от варианта изменения.
    /// </summary>
    public partial class DropChangeGroupForObjInputDto
    {
        /// <summary>
        /// Gets or sets ID объекта.
        /// </summary>
        [JsonPropertyName("versionId")]
        public int VersionId { get; set; }

        /// <summary>
        /// Gets or sets ID варианта изменения.
        /// </summary>
        [JsonPropertyName("changeGroupId")]
        public int ChangeGroupId { get; set; }
    }
}
