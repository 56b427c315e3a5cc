using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman
{
    /// <summary>
    /// Ид объекта.
    /// </summary>
    public class GetObjectsForVariantsOutputDto
    {
        /// <summary>
        /// Ид конфигурации объекта
        /// </summary>
        [JsonPropertyName("variantId")]
        public List<int> VariantIds { get; set; } = [];

        /// <summary>
        /// Ид версии объекта
        /// </summary>
        [JsonPropertyName("versionId")]
        public List<int> VersionIds { get; set; } = [];
    }
}
