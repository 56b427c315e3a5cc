/*
 * Serializable pairing of an object type with a state type by their numeric ids, together with the
 * permissions set for that pairing; Permissions defaults to an empty dictionary.
 */
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Core.DataModels
{
    public class TechObjectTypeStateDto
    {
        [JsonPropertyName("id")]
        public int Id { get; set; }

        [JsonPropertyName("objectTypeId")]
        public int ObjectTypeId { get; set; }

        [JsonPropertyName("stateTypeId")]
        public int StateTypeId { get; set; }

        [JsonPropertyName("permissions")]
        public TechPermissionsSetDto Permissions { get; set; } = new TechPermissionsSetDto();
    }
}
