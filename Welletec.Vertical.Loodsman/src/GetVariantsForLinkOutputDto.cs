/*
 * One variant for a link, with its group id and name, its own id and name, and a version id.
 */
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman
{
    public class GetVariantsForLinkOutputDto
    {
        [JsonPropertyName("groupId")]
        public int GroupId { get; set; }

        /// <summary>
        /// GroupName and VariantName have no initializer, so they stay null when the JSON omits
        /// them.
        /// </summary>
        [JsonPropertyName("groupName")]
        public string GroupName { get; set; }

        [JsonPropertyName("variantId")]
        public int VariantId { get; set; }

        [JsonPropertyName("variantName")]
        public string VariantName { get; set; }

        [JsonPropertyName("versionId")]
        public int VersionId { get; set; }
    }
}
