/*
 * Serializable rule for linking two object types, identified by ObjectTypeId1 and ObjectTypeId2,
 * with a link type id, a direction, quantity and structural flags, and the attributes and markers
 * the link carries.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Core.DataModels
{
    public class TechObjectsTypesLinkDto
    {
        [JsonPropertyName("id")]
        public int Id { get; set; }

        [JsonPropertyName("objectTypeId1")]
        public int ObjectTypeId1 { get; set; }

        [JsonPropertyName("objectTypeId2")]
        public int ObjectTypeId2 { get; set; }

        [JsonPropertyName("linkTypeId")]
        public int LinkTypeId { get; set; }

        [JsonPropertyName("direction")]
        public TechObjectsTypesLinkDirection Direction { get; set; }

        [JsonPropertyName("isQuantity")] 
        public bool IsQuantity { get; set; }

        [JsonPropertyName("isStructural")]
        public bool IsStructural { get; set; }

        /// <summary>
        /// Decoration has no initializer, unlike the other reference members, so it stays null when
        /// the JSON omits it and must be checked before use.
        /// </summary>
        [JsonPropertyName("decoration")]
        public TechModelElementDecorationDto Decoration { get; set; }

        [JsonPropertyName("attributes")]
        public List<TechObjectsTypesLinkAttributeDto> Attributes { get; set; } = new List<TechObjectsTypesLinkAttributeDto>();

        [JsonPropertyName("markers")]
        public List<TechMarkerDto> Markers { get; set; } = new List<TechMarkerDto>();
    }
}
