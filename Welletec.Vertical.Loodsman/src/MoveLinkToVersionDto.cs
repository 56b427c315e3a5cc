/*
 * JSON body holding a link id and a version id, both integers defaulting to 0.
 */
using System.Text.Json.Serialization;
namespace Welletec.Vertical.Loodsman
{
    public class MoveLinkToVersionDto
    {
        [JsonPropertyName("linkId")]
        public int LinkId { get; set; }

        [JsonPropertyName("versionId")]
        public int VersionId { get; set; }
    }
}
