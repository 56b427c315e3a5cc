namespace Welletec.Vertical.Loodsman
{
    using System.Text.Json;
    using System.Text.Json.Serialization;

    /// <summary>
    /// Входные данные для метода удаления конфигурации состава.
    /// </summary>
    public partial class DropObjectConfigInputDto
    {
        /// <summary>
        /// Gets or sets ID конфигурации состава.
        /// </summary>
        [JsonPropertyName("configId")]
        public int ConfigId { get; set; }
    }
}
