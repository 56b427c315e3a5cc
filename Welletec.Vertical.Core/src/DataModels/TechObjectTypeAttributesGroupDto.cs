/*
 * Named group of attribute entries used in an object type's decoration; Items holds plain strings,
 * and both members default to empty rather than null.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Core.DataModels
{
    public class TechObjectTypeAttributesGroupDto
    {
        [JsonPropertyName("name")]
        public string Name { get; set; } = string.Empty;

        [JsonPropertyName("items")]
        public List<string> Items { get; set; } = new List<string>();
    }
}
