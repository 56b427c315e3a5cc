/*
 * Serializable form of an object type with its identifiers, texts, flags, binding, attached
 * attributes, markers, decoration and script functions, each mapped to a camel-case JSON key.
 * Attributes are held as TechObjectTypeAttributeDto entries that refer to attribute types by
 * number. Every reference-typed member starts as an empty string, an empty list or a new object. A
 * freshly constructed or partially deserialized instance therefore has no null members unless the
 * payload explicitly supplies null.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Core.DataModels
{
    public class TechObjectTypeDto
    {
        /// <summary>
        /// Id, ExternalId and BaseId are plain ints that become 0 when their keys are absent.
        /// </summary>
        [JsonPropertyName("id")]
        public int Id { get; set; }
        [JsonPropertyName("externalId")]
        public int ExternalId { get; set; }
        [JsonPropertyName("baseId")]
        public int BaseId { get; set; }
        [JsonPropertyName("name")]
        public string Name { get; set; } = string.Empty;

        [JsonPropertyName("displayName")]
        public string DisplayName { get; set; } = string.Empty;

        [JsonPropertyName("description")]
        public string Description { get; set; } = string.Empty;

        [JsonPropertyName("keyAttributeName")]
        public string KeyAttributeName { get; set; } = string.Empty;
        [JsonPropertyName("isDocument")]
        public bool IsDocument { get; set; }

        [JsonPropertyName("isAbstract")]
        public bool IsAbstract { get; set; }

        [JsonPropertyName("isVersioned")]
        public bool IsVersioned { get; set; }

        [JsonPropertyName("isSystem")]
        public bool IsSystem { get; set; }

        [JsonPropertyName("binding")]
        public TechObjectTypeBindingDto Binding { get; set; } = new TechObjectTypeBindingDto();

        [JsonPropertyName("attributes")]
        public List<TechObjectTypeAttributeDto> Attributes { get; set; } = new List<TechObjectTypeAttributeDto>();

        [JsonPropertyName("markers")]
        public List<TechMarkerDto> Markers { get; set; } = new List<TechMarkerDto>();

        [JsonPropertyName("decoration")]
        public TechObjectTypeDecorationDto Decoration { get; set; } = new TechObjectTypeDecorationDto();

        /// <summary>
        /// ToStringFunction and VerifyFunction are single functions kept apart from the general
        /// Functions list; each defaults to an empty function with no arguments and an empty body.
        /// </summary>
        [JsonPropertyName("toStringFunction")]
        public TechScriptFunctionDto ToStringFunction { get; set; } = new TechScriptFunctionDto();

        [JsonPropertyName("verifyFunction")]
        public TechScriptFunctionDto VerifyFunction { get; set; } = new TechScriptFunctionDto();

        [JsonPropertyName("functions")]
        public List<TechScriptFunctionDto> Functions { get; set; } = new List<TechScriptFunctionDto>();

        [JsonPropertyName("variativeTechnologyOptions")]
        public TechObjectTypeVariativeTechnologyOptionsDto VariativeTechnologyOptions { get; set; } = new TechObjectTypeVariativeTechnologyOptionsDto();
    }
}
