namespace Welletec.Vertical.Core.Loodsman;

/// <summary>
/// Правило динамического отображения (правило применимости).
/// </summary>
internal class TechDataDynamicModeRule : ITechDataDynamicModeRule
{
    public int Id { get; init; }

    public string Name { get; init; } = string.Empty;

    public TechDataDynamicModeRuleDto ToDto() => new() { Id = Id, Name = Name };
}
