namespace Welletec.Vertical.Core.Loodsman;

/// <summary>
/// Связь, полученная по правилу динамического отображения, с версиями второго объекта, которые
/// подбирает правило.
/// </summary>
internal class TechObjectsDynamicLink : TechObjectsLink, ITechObjectsDynamicLink
{
    public TechObjectsDynamicLink(int id, ITechObject object1, ITechObject object2, ITechObjectsTypesLink? typesLink, bool isExternal, double? quantity,
        int[] versionIds, string[] versionNames, TechDataRepository repository)
        : base(id, object1, object2, typesLink!, isExternal, quantity, repository)
    {
        // Как и в GetObjectDynamicStatus, правило выполнено, только если подобрана ровно одна версия.
        DynamicModeStatus = new TechObjectDynamicModeStatus
        {
            VersionIds = [.. versionIds],
            Versions = [.. versionNames],
            SatisfiesDynamicRule = versionIds.Length == 1
        };
    }

    public TechObjectDynamicModeStatus DynamicModeStatus { get; }

    ITechObjectDynamicModeStatus ITechObjectsDynamicLink.DynamicModeStatus => DynamicModeStatus;
}
