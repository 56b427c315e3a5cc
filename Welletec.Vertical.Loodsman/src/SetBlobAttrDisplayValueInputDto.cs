/*
 * JSON body that targets an object by integer id and carries an attribute name and attribute
 * display name, both starting as empty strings.
 */
using System.Text.Json.Serialization;
namespace Welletec.Vertical.Loodsman
{
    public class SetBlobAttrDisplayValueInputDto
    {
        [JsonPropertyName("objectId")]
        public int ObjectId { get; set; }

        [JsonPropertyName("attrName")]
        public string AttrName { get; set; } = string.Empty;

        [JsonPropertyName("attrDisplayName")]
        public string AttrDisplayName { get; set; } = string.Empty;
    }
}
