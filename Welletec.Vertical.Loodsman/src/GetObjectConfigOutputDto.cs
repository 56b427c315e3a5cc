using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman
{
    /// <summary>
    /// Получение конфигурация объекта
    /// </summary>
    public class GetObjectConfigOutputDto
    {
        /// <summary>
        /// Идентификатор варианта конфигурации
        /// </summary>
        [JsonPropertyName("variantId")]
        public int VariantId { get; set; }
    }
}
