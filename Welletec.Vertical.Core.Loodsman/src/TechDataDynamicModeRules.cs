/*
 * Holds the dynamic display rules available on the server and the final product flag, and copies
 * both into a DTO.
 */
namespace Welletec.Vertical.Core.Loodsman;

/// <summary>
/// Описание правил динамического отображения, доступных на сервере.
/// </summary>
internal class TechDataDynamicModeRules : ITechDynamicRulesDescription
{
    public bool UseFinalProduct { get; set; }

    public List<TechDataDynamicModeRule> Rules { get; } = [];

    /// <summary>
    /// Returns the same list instance, so rules added to Rules later are visible through the
    /// interface.
    /// </summary>
    IReadOnlyList<ITechDataDynamicModeRule> ITechDynamicRulesDescription.Rules => Rules;

    public TechDataDynamicModeRulesDto ToDto() => new()
    {
        UseFinalProduct = UseFinalProduct,
        Rules = Rules.Select(item => item.ToDto()).ToList()
    };
}
