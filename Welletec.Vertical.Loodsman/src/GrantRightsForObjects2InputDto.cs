/*
 * Batch request for granting rights; Objects starts empty and holds one GrantRightsItemDto per
 * grant.
 */
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Loodsman
{
    public class GrantRightsForObjects2InputDto
    {
        [JsonPropertyName("objects")]
        public List<GrantRightsItemDto> Objects { get; set; } = new();
    }
}
