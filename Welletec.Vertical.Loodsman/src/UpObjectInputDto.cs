/*
 * Request body that identifies an object by its type name and current product name and gives the
 * new product name. All three default to empty strings.
 */
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman
{
    /// <summary>
    /// Переименование объекта.
    /// </summary>
    public class UpObjectInputDto
    {
        [JsonPropertyName("typeName")]
        public string TypeName { get; set; } = string.Empty;

        [JsonPropertyName("productName")]
        public string ProductName { get; set; } = string.Empty;

        [JsonPropertyName("newProductName")]
        public string NewProductName { get; set; } = string.Empty;
    }
}
