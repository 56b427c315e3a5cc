/*
 * JSON body with a version id, a change group name and an integer group type; the name stays null
 * unless set.
 */
using System.Text.Json.Serialization;
namespace Welletec.Vertical.Loodsman
{
    public class NewChangeGroup2InputDto
    {
        [JsonPropertyName("versionId")]
        public int VersionId { get; set; }

        [JsonPropertyName("changeGroupName")]
        public string ChangeGroupName { get; set; }

        [JsonPropertyName("groupType")]
        public int GroupType { get; set; }
    }
}
