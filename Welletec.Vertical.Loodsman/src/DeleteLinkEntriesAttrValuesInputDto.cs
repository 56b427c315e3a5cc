/*
 * Names one attribute on one link entry whose values are to be deleted; AttributeName defaults to
 * empty.
 */
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman
{
    public class DeleteLinkEntriesAttrValuesInputDto
    {
        [JsonPropertyName("linkEntryId")]
        public int LinkEntryId { get; set; }
        [JsonPropertyName("attributeName")]
        public string AttributeName { get; set; } = string.Empty;
    }
}
