/*
 * JSON body with a change group id, an integer first variant link id, a basic flag and a variant
 * name; the name starts empty, the other fields default to 0 and false.
 */
using System.Text.Json.Serialization;
namespace Welletec.Vertical.Loodsman
{
    public class NewChangeVariant2InputDto
    {
        [JsonPropertyName("changeGroupId")]
        public int ChangeGroupId { get; set; }

        [JsonPropertyName("linkFirstVariantId")]
        public int LinkFirstVariantId { get; set; }

        [JsonPropertyName("isBasic")]
        public bool IsBasic { get; set; }

        [JsonPropertyName("changeVariantName")]
        public string ChangeVariantName { get; set; } = string.Empty;
    }
}
