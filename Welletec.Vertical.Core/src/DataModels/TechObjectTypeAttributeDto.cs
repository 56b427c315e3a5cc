/*
 * Serializable description of how one attribute type is attached to an object type, with each JSON
 * key set explicitly for System.Text.Json. AttributeTypeId refers to the attribute type by its
 * number and does not embed the type itself.
 */
using Welletec.Vertical.Core;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Core.DataModels
{
    public class TechObjectTypeAttributeDto
    {
        [JsonPropertyName("attributeTypeId")]
        public int AttributeTypeId { get; set; }

        [JsonPropertyName("isValueRequired")]
        public bool IsValueRequired { get; set; }
        
        [JsonPropertyName("isSystem")]
        public bool IsSystem { get; set; }

        /// <summary>
        /// Nested objects and the list start as new instances, so a payload that omits these keys
        /// still gives empty, non-null members.
        /// </summary>
        [JsonPropertyName("binding")]
        public TechObjectTypeAttributeBindingDto Binding { get; set; } = new TechObjectTypeAttributeBindingDto();

        [JsonPropertyName("restrictions")]
        public TechAttributeRestrictionsDto Restrictions { get; set; } = new TechAttributeRestrictionsDto();

        [JsonPropertyName("markers")]
        public List<TechMarkerDto> Markers { get; set; } = new List<TechMarkerDto>();

        [JsonPropertyName("variativeTechnologyOptions")]
        public TechObjectTypeAttributeVariativeTechnologyOptionsDto VariativeTechnologyOptions { get; set; } = new TechObjectTypeAttributeVariativeTechnologyOptionsDto();

        [JsonPropertyName("permissions")]
        public TechPermissionsSetDto Permissions { get; set; } = new TechPermissionsSetDto();
    }
}
