using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman
{
    /// <summary>
    /// One grant entry linking a version to a subject, with the subject type and the access level
    /// as plain ints whose codes are not defined here.
    /// </summary>
    public class GrantRightsItemDto
    {
        [JsonPropertyName("versionId")]
        public int VersionId { get; set; }

        [JsonPropertyName("subjectId")]
        public int SubjectId { get; set; }

        [JsonPropertyName("subjectType")]
        public int SubjectType { get; set; }

        [JsonPropertyName("access")]
        public int Access { get; set; }
    }
}
