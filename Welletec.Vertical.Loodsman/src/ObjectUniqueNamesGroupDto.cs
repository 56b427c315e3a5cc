/*
 * Groups the object versions that share one type and product name, as bound from JSON.
 * ObjectVersions starts as an empty list, so a reply without that key still gives a non-null
 * collection.
 */
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman
{
    /// <summary>
    /// Версии объектов с одним типом и именем.
    /// </summary>
    public class ObjectUniqueNamesGroupDto
    {
        [JsonPropertyName("typeName")]
        public string TypeName { get; set; } = string.Empty;

        [JsonPropertyName("productName")]
        public string ProductName { get; set; } = string.Empty;

        [JsonPropertyName("objectVersions")]
        public ICollection<CheckUniqueNameOutputDto> ObjectVersions { get; set; } = new List<CheckUniqueNameOutputDto>();
    }
}
