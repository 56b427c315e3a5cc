using System.Text.Json.Serialization;

namespace Welletec.Vertical.Core;
/// <summary>
/// Параметры динамического режима получения данных.
/// </summary>
public class TechDataDynamicModeSettingsDto
{
    /// <summary>
    /// Идентификатор правила динамического договора.
    /// </summary>
    [JsonPropertyName("ruleId")]
    public int RuleId { get; set; }

    /// <summary>
    /// Идентификатор конечной продукции.
    /// </summary>
    [JsonPropertyName("finalProductId")]
    public int FinalProductId { get; set; }

    /// <summary>
    /// Параметры правила.
    /// </summary>
    [JsonPropertyName("parameters")]
    public List<TechDataDynamicModeParameterDto> Parameters { get; set; } = new List<TechDataDynamicModeParameterDto>();
}
