/*
 * Input for creating an abs entry that pairs a source version with a target version, each with its
 * own list of link entry ids.
 */
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman
{
    public class CreateAbsEntryInputDto
    {
        [JsonPropertyName("sourceVersionId")]
        public int SourceVersionId { get; set; }

        [JsonPropertyName("targetVersionId")]
        public int TargetVersionId { get; set; }

        /// <summary>
        /// Both lists start empty, so a body that omits them gives empty lists rather than null.
        /// </summary>
        [JsonPropertyName("sourceLinkEntryIds")]
        public List<int> SourceLinkEntryIds { get; set; } = new();

        [JsonPropertyName("targetLinkEntryIds")]
        public List<int> TargetLinkEntryIds { get; set; } = new();
    }
}
