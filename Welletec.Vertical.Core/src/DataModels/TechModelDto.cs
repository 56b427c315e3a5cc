/*
 * Root JSON shape of a whole model: a version plus flat lists of object types, attributes, links,
 * states, filters, markers, constants and numerators. Join lists such as typesStates refer to
 * their entries by id rather than by nesting them. Every list starts empty, so a JSON document
 * that omits a property still yields an enumerable list.
 */
using Welletec.Vertical.Core.Extensions;
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Core.DataModels
{
    /// <summary>
    /// Класс-модель для сериализации TechModel.
    /// </summary>
    public class TechModelDto
    {
        /// <summary>
        /// This is excluded from JSON, so a serialize-then-deserialize round trip drops it. It
        /// stays null until something sets it.
        /// </summary>
        [JsonIgnore]
        public byte[] Assembly { get; set; }

        /// <summary>
        /// A new DTO gets a version whose Major is copied from Versions.Current when the DTO is
        /// constructed. A deserialized version object replaces it.
        /// </summary>
        [JsonPropertyName("version")]
        public TechVersionInfoDto Version { get; set; } = new() { Major = Versions.Current.Major };

        [JsonPropertyName("types")]
        public List<TechObjectTypeDto> Types { get; set; } = new();

        [JsonPropertyName("attributes")]
        public List<TechAttributeTypeDto> Attributes { get; set; } = new();

        [JsonPropertyName("links")]
        public List<TechLinkTypeDto> Links { get; set; } = new();

        [JsonPropertyName("typesLinks")]
        public List<TechObjectsTypesLinkDto> TypesLinks { get; set; } = new();

        [JsonPropertyName("states")]
        public List<TechStateTypeDto> States { get; set; } = new();

        [JsonPropertyName("typesStates")]
        public List<TechObjectTypeStateDto> TypesStates { get; set; } = new();

        [JsonPropertyName("filters")]
        public List<TechFilterDto> Filters { get; set; } = new();

        [JsonPropertyName("markers")]
        public List<TechMarkerTypeDto> Markers { get; set; } = new();

        [JsonPropertyName("constants")]
        public List<TechConstantDto> Constants { get; set; } = new();

        [JsonPropertyName("numerators")]
        public List<TechNumeratorDto> Numerators { get; set; } = new();

        /// <summary>
        /// System.Text.Json writes each Guid key as a string and each byte array as a base64
        /// string.
        /// </summary>
        [JsonPropertyName("customData")]
        public Dictionary<Guid, byte[]> CustomData { get; set; } = new();
    }
}
