/*
 * Adds an ordered list of attribute groups to the base element decoration; the list starts empty,
 * so callers can append to it without a null check.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Core.DataModels
{
    public class TechObjectTypeDecorationDto : TechModelElementDecorationDto
    {
        [JsonPropertyName("attributesGroups")]
        public List<TechObjectTypeAttributesGroupDto> AttributesGroups { get; set; } = new List<TechObjectTypeAttributesGroupDto>();

    }
}
