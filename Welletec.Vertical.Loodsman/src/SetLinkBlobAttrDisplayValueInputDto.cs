/*
 * Same shape as SetBlobAttrDisplayValueInputDto but keyed by an integer link id; the attribute
 * name and display name both start as empty strings.
 */
using System.Text.Json.Serialization;
namespace Welletec.Vertical.Loodsman
{
    public class SetLinkBlobAttrDisplayValueInputDto
    {
        [JsonPropertyName("linkId")]
        public int LinkId { get; set; }

        [JsonPropertyName("attrName")]
        public string AttrName { get; set; } = string.Empty;

        [JsonPropertyName("attrDisplayName")]
        public string AttrDisplayName { get; set; } = string.Empty;
    }
}
