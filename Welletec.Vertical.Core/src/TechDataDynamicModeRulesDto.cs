namespace Welletec.Vertical.Core;

/// <summary>
/// Правила динамического договора.
/// </summary>
public class TechDataDynamicModeRulesDto
{
    /// <summary>
    /// Признак использования конечной продукции.
    /// </summary>
    public bool UseFinalProduct { get; set; }

    /// <summary>
    /// Перечень правил.
    /// </summary>
    public List<TechDataDynamicModeRuleDto> Rules { get; set; } = new List<TechDataDynamicModeRuleDto>();
}
