namespace Welletec.Vertical.Core.Loodsman;

/// <summary>
/// Параметр правила динамического отображения, который можно задать при быстрой смене.
/// </summary>
internal class TechDataDynamicModeRuleParameter : ITechDataDynamicModeRuleParameter
{
    /// <summary>
    /// Идентификатор типа атрибута модели; 0 для параметров-свойств.
    /// </summary>
    public int Id { get; init; }

    public TechDataDynamicModeRuleParameterType Type { get; init; }

    public string DefaultValue { get; init; } = string.Empty;

    public bool IsHaveValue { get; init; }

    public bool IsAnyValue { get; init; }

    public TechDataDynamicModeRuleParameterDto ToDto() => new()
    {
        Id = Id,
        Type = Type,
        DefaultValue = DefaultValue,
        IsHaveValue = IsHaveValue,
        IsAnyValue = IsAnyValue
    };
}
