/*
 * Request body with the location, the names of the attributes to fill and the link id. The list
 * starts empty rather than null, so an unfilled body serializes it as [].
 */
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman
{
    /// <summary>
    /// Заполнение независимых атрибутов связи.
    /// </summary>
    public class SetIndependentLinkAttributesInputDto
    {
        [JsonPropertyName("location")]
        public string Location { get; set; } = string.Empty;

        [JsonPropertyName("attributeNames")]
        public List<string> AttributeNames { get; set; } = new List<string>();

        [JsonPropertyName("linkId")]
        public int LinkId { get; set; }
    }
}
