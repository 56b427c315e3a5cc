/*
 * Carries a catalog's type id and object id, mapped to the JSON keys "typeId" and "objectId".
 */
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Polynom
{
    /// <summary>
    /// Каталог элементов.
    /// </summary>
    public class ElementCatalogDto
    {
        [JsonPropertyName("typeId")]
        public int TypeId { get; set; }

        [JsonPropertyName("objectId")]
        public int ObjectId { get; set; }
    }
}
