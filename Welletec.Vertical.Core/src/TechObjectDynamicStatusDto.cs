using System.Text.Json.Serialization;

namespace Welletec.Vertical.Core;

/// <summary>
/// Статус действия объекта в рамках правил договора.
/// </summary>
public class TechObjectDynamicStatusDto
{
    /// <summary>
    /// Признак того, что объект соответствует условиям правила.
    /// </summary>
    [JsonPropertyName("satisfiesDynamicRule")]
    public bool SatisfiesDynamicRule { get; set; } = true;

    /// <summary>
    /// Перечень идентфикаторов версий объекта, удовлетворяющих условиям правила.
    /// </summary>
    [JsonPropertyName("versionIds")]
    public List<int> VersionIds { get; set; } = new List<int>();

    /// <summary>
    /// Перечень версий объекта в виде строк.
    /// </summary>
    [JsonPropertyName("versions")]
    public List<string> Versions { get; set; } = new List<string>();
}
