/*
 * Request body for finding linked objects: source ids, link type, direction and target object
 * type. Missing JSON fields leave empty values, not null.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Web.Server;

public record FindLinkedSameObjectsRequestDto
{
    [JsonPropertyName("objectsIds")]
    public List<int> ObjectsIds { get; set; } = new();

    [JsonPropertyName("linkType")]
    public string LinkType { get; set; } = string.Empty;
    
    [JsonPropertyName("reverse")]
    public bool ReverseDirection { get; set; }
    
    [JsonPropertyName("linkedObjectType")]
    public string LinkedObjectType { get; set; }= string.Empty;
}
