using System.Text.Json.Serialization;

namespace Welletec.Vertical.Core;

/// <summary>
/// Описание привязки объекта.
/// </summary>
public class TechObjectTypeBindingDto
{
    /// <summary>
    /// Тип привязки.
    /// </summary>
    [JsonPropertyName("type")]
    public TechObjectTypeBindingType Type { get; set; }

    /// <summary>
    /// Правила привязки.
    /// </summary>
    [JsonPropertyName("rules")]
    public List<TechObjectTypeBindingRuleDto> Rules { get; set; } = new List<TechObjectTypeBindingRuleDto>();

    /// <summary>
    /// Тип связи (иерархическая/технологическая).
    /// </summary>
    [JsonPropertyName("associationType")]
    public TechObjectTypeBindingAssociationType AssociationType { get; set; }
}
