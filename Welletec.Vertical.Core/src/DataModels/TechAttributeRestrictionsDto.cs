/*
 * Holds an attribute type's restriction settings in JSON form: a strict flag, a default value, the
 * allowable values kept as a single string, and a list of measurement units. The strings start
 * empty and the list starts empty, so none of them is null.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Core.DataModels
{
    /// <summary>
    /// Класс-модель для сериализации TechAttributeRestrictions
    /// </summary>
    public class TechAttributeRestrictionsDto
    {
        [JsonPropertyName("isStrong")]
        public bool IsStrong { get; set; }

        [JsonPropertyName("defaultValue")]
        public string DefaultValue { get; set; } = string.Empty;

        [JsonPropertyName("allowableValues")]
        public string AllowableValues { get; set; } = string.Empty;

        [JsonPropertyName("measurementUnits")]
        public List<string> MeasurementUnits { get; set; } = new();
    }
}
