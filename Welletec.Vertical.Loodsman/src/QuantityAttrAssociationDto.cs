/*
 * Names the attribute that holds a link's quantity, under the JSON key "name"; empty when unset.
 */
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman
{
    /// <summary>
    /// Атрибут количества связи.
    /// </summary>
    public class QuantityAttrAssociationDto
    {
        [JsonPropertyName("name")]
        public string Name { get; set; } = string.Empty;
    }
}
