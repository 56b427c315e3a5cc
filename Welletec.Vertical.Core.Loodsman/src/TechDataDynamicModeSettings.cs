namespace Welletec.Vertical.Core.Loodsman;

/// <summary>
/// Настройки динамического отображения технологического процесса, полученные из контекста.
/// </summary>
internal class TechDataDynamicModeSettings : ITechDataDynamicModeSettings
{
    /// <summary>
    /// Динамическое отображение выключено.
    /// </summary>
    public TechDataDynamicModeSettings()
    {
        Parameters = [];
    }

    public TechDataDynamicModeSettings(TechDataDynamicModeSettingsDto data)
    {
        RuleId = data.RuleId;
        FinalProductId = data.FinalProductId;
        Parameters = data.Parameters.Select(item => new TechDataDynamicModeParameter(item)).ToList();
    }

    /// <summary>
    /// Без правила и без конечного продукта отображение остаётся статическим.
    /// </summary>
    public bool IsEmpty => RuleId <= 0 && FinalProductId <= 0;

    public int RuleId { get; }

    public int FinalProductId { get; }

    public IReadOnlyList<TechDataDynamicModeParameter> Parameters { get; }

    IReadOnlyList<ITechDataDynamicModeParameter> ITechDataDynamicModeSettings.Parameters => Parameters;
}
