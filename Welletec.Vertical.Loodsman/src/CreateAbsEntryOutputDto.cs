/*
 * Result of creating an abs entry: the ids on the source side and on the target side.
 */
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman
{
    public class CreateAbsEntryOutputDto
    {
        [JsonPropertyName("sourceAbsEntryId")]
        public int SourceAbsEntryId { get; set; }

        [JsonPropertyName("targetAbsEntryId")]
        public int TargetAbsEntryId { get; set; }
    }
}
