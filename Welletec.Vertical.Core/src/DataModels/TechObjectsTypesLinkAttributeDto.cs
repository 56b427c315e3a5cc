/*
 * Serializable description of an attribute attached to a link between object types, with the same
 * JSON shape as the object-type attribute form except that Binding uses a link-specific binding
 * type. Restrictions, markers, options and permissions reuse the shared types.
 */
using Welletec.Vertical.Core;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Core.DataModels
{
    public class TechObjectsTypesLinkAttributeDto
    {
        [JsonPropertyName("attributeTypeId")]
        public int AttributeTypeId { get; set; }

        [JsonPropertyName("isValueRequired")]
        public bool IsValueRequired { get; set; }

        [JsonPropertyName("isSystem")]
        public bool IsSystem { get; set; }

        /// <summary>
        /// Nested members start as new instances, so an omitted JSON key leaves an empty object or
        /// list instead of null.
        /// </summary>
        [JsonPropertyName("binding")]
        public TechObjectsTypesLinkAttributeBindingDto Binding { get; set; } = new TechObjectsTypesLinkAttributeBindingDto();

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
