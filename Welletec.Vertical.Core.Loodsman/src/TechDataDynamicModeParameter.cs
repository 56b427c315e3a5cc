namespace Welletec.Vertical.Core.Loodsman;

/// <summary>
/// Значение параметра правила динамического отображения, заданное в контексте.
/// </summary>
internal class TechDataDynamicModeParameter : ITechDataDynamicModeParameter
{
    public TechDataDynamicModeParameter(TechDataDynamicModeParameterDto data)
    {
        Id = data.Id;
        Type = data.Type;
        Value = data.Value ?? string.Empty;
        AllowAnyValue = data.AllowAnyValue;
    }

    /// <summary>
    /// Идентификатор типа атрибута модели (для параметров-атрибутов).
    /// </summary>
    public int Id { get; }

    public TechDataDynamicModeRuleParameterType Type { get; }

    public string Value { get; }

    public bool AllowAnyValue { get; }
}
