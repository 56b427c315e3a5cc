/*
 * Declares the link queries that each concrete links source must supply: by object, by pair of
 * objects, by link names or by type name, in a given direction, plus a recursive collection. Only
 * FindObjectsPath has a body. It delegates to Repository.ObjectsStaticLinks, so a source that does
 * not override it gets the static source's result.
 */
namespace Welletec.Vertical.Core.Loodsman;

/// <summary>
/// Запросы, которые статический и динамический источники связей выполняют по-разному.
/// </summary>
internal abstract partial class TechObjectsLinksSourceBase
{
    public abstract Task<IReadOnlyList<ITechObjectsLink>> GetObjectLinks(ITechObject techObject, TechObjectsTypesLinkDirection direction, CancellationToken cancellationToken);

    public abstract Task<IReadOnlyList<ITechObjectsLink>> GetObjectsLinks(ITechObject object1, ITechObject object2, TechObjectsTypesLinkDirection direction, CancellationToken cancellationToken);

    /// <summary>
    /// Takes several objects and several link names in one call, unlike the single-object overload
    /// below, which also filters by linked type name.
    /// </summary>
    public abstract Task<IReadOnlyList<ITechObjectsLink>> Find(List<ITechObject> objects, IEnumerable<string> linkNames, TechObjectsTypesLinkDirection direction, CancellationToken cancellationToken);

    public abstract Task<IReadOnlyList<ITechObjectsLink>> Find(ITechObject techObject, string linkName, string linkedObjectsTypeNameFilter, TechObjectsTypesLinkDirection direction, CancellationToken cancellationToken);

    public abstract Task<bool> Any(ITechObject techObject, string linkName, TechObjectsTypesLinkDirection direction, CancellationToken cancellationToken);

    /// <summary>
    /// Same check as the overload above, narrowed by a type name.
    /// </summary>
    public abstract Task<bool> Any(ITechObject techObject, string linkName, TechObjectsTypesLinkDirection direction, string typeName, CancellationToken cancellationToken);

    /// <summary>
    /// Путь между объектами ищет сервер по сохранённой структуре, поэтому по умолчанию он берётся
    /// у статического источника.
    /// </summary>
    public virtual async Task<IReadOnlyList<TechObjectFindPathResult>> FindObjectsPath(int objectId1, int objectId2, CancellationToken cancellationToken) =>
        await Repository.ObjectsStaticLinks.FindObjectsPath(objectId1, objectId2, cancellationToken);

    public abstract Task<IReadOnlyList<ITechObjectsLink>> GetAllRecursive(ITechObject techObject, CancellationToken cancellationToken);
}
