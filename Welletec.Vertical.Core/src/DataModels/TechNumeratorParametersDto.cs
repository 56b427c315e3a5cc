/*
 * JSON shape of numerator settings: one attribute id plus two id lists, link types and children.
 * Both lists start empty rather than null, so a DTO that lacks them still enumerates.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Core.DataModels
{
    /// <summary>
    /// Класс-модель для сериализации TechNumeratorParameters
    /// </summary>
    public class TechNumeratorParametersDto
    {
        [JsonPropertyName("attributeId")]
        public int AttributeId { get; set; }

        [JsonPropertyName("linkTypesIds")]
        public List<int> LinkTypesIds { get; set; } = new();

        [JsonPropertyName("childrenIds")]
        public List<int> ChildrenIds { get; set; } = new();
    }
}
