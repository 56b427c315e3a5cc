/*
 * JSON body pairing a version id with a change group id, plus a basic flag that defaults to false.
 */
using System.Text.Json.Serialization;
namespace Welletec.Vertical.Loodsman
{
    public class SetChangeGroupForObjInputDto
    {
        [JsonPropertyName("versionId")]
        public int VersionId { get; set; }

        [JsonPropertyName("changeGroupId")]
        public int ChangeGroupId { get; set; }

        [JsonPropertyName("isBasic")]
        public bool IsBasic { get; set; }
    }
}
