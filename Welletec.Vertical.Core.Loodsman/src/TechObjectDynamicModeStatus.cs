namespace Welletec.Vertical.Core.Loodsman;

/// <summary>
/// Статус объекта или связи относительно правила динамического отображения: версии, которые
/// правило подбирает.
/// </summary>
internal class TechObjectDynamicModeStatus : ITechObjectDynamicModeStatus
{
    /// <summary>
    /// Без проверки правила статус не выполнен и версий нет.
    /// </summary>
    public bool SatisfiesDynamicRule { get; set; }

    public List<int> VersionIds { get; set; } = [];

    public List<string> Versions { get; set; } = [];

    IReadOnlyList<int> ITechObjectDynamicModeStatus.VersionIds => VersionIds;

    IReadOnlyList<string> ITechObjectDynamicModeStatus.Versions => Versions;

    public TechObjectDynamicStatusDto ToDto() => new()
    {
        SatisfiesDynamicRule = SatisfiesDynamicRule,
        VersionIds = [.. VersionIds],
        Versions = [.. Versions]
    };
}
