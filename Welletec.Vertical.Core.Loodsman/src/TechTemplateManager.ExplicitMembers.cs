/*
 * Routes each ITechTemplateManager member to the class's own method of the same name, awaiting it
 * and returning its result unchanged, so interface callers reach that logic only through these
 * explicit members. Beside them sit small predicates that recognise link types and link attributes
 * by exact name match against the class's constants, and a converter that turns a group of object
 * versions into tech objects.
 */
using System.Collections.Concurrent;
using Welletec.Common;
using Welletec.Vertical.Core.DataTransferObjects;
using Welletec.Vertical.Loodsman;

namespace Welletec.Vertical.Core.Loodsman;

internal partial class TechTemplateManager : ITechTemplateManager{

    /// <summary>
    /// Awaiting here means exceptions and cancellation from the inner call reach the interface
    /// caller, and the returned list is the same one the inner method produced.
    /// </summary>
    async Task<IReadOnlyList<ITechObjectVariativeData>> ITechTemplateManager.GetObjectsVariativeData(ICollection<int> ids, CancellationToken cancellationToken)
    {
        return await GetObjectsVariativeData(ids, cancellationToken);
    }

    async Task<IReadOnlyList<int>> ITechTemplateManager.GetChangedExternalObjectsLinksId(ITechObjectsLink originalLink, CancellationToken cancellationToken)
    {
        return await GetChangedExternalObjectsLinksId(originalLink, cancellationToken);
    }

    async Task<IReadOnlyList<Tuple<ITechObjectsLink, int>>> ITechTemplateManager.ChangeLinkOrder(ITechObjectsLink link, int? targetLinkId, TechTemplatedType technologyType, CancellationToken cancellationToken)
    {
        return await ChangeLinkOrder(link, targetLinkId, technologyType, cancellationToken);
    }

    async Task<List<TechObjectStatesByVariantsDto>> ITechTemplateManager.GetObjectTemplatedStatesByVariants(ITechObjectsLink link, IReadOnlyList<int> variantsIds, CancellationToken cancellationToken)
    {
        return await GetObjectTemplatedStatesByVariants(link, variantsIds, cancellationToken);
    }

    async Task<Dictionary<int, ITechObject>> ITechTemplateManager.GetOriginalObjects(IReadOnlyList<ITechObject> variativeObjects, CancellationToken cancellationToken)
    {
        return await GetOriginalObjects(variativeObjects, cancellationToken);
    }

    async Task ITechTemplateManager.RenumerateLink(ITechObject prototypeParent, ITechObjectsLink prototypeLink, List<ITechObjectsLink> variativeLinks, string filter, CancellationToken cancellationToken)
    {
        await RenumerateLink(prototypeParent, prototypeLink, variativeLinks, filter, cancellationToken);
    }

    /// <summary>
    /// String == is ordinal and case-sensitive, so names differing only in letter case do not
    /// match.
    /// </summary>
    private bool IsCommonTechnologyProductLinkType(ITechLinkType item)
    {
        return item.Name == _COMMON_TECHNOLOGY_PRODUCT_LINK_TYPE;
    }

    private bool IsPrototypeVariativeLinkType(ITechLinkType item)
    {
        return item.Name == _PROTOTYPE_VARIATIVE_LINK_TYPE;
    }

    /// <summary>
    /// The result is lazy, so versions are converted only when enumerated and again on every
    /// enumeration. Each version is given the group's TypeName rather than a type of its own.
    /// </summary>
    private IEnumerable<ITechObject> ConvertGroupObjectVersions(ObjectUniqueNamesGroupDto item)
    {
        return item.ObjectVersions.Select(objectVersion => ConvertDto(objectVersion, item.TypeName));
    }

    private bool IsPrototypeOriginalLinkAttr(GetLinkAttributes2OutputDto item)
    {
        return item.Name == _PROTOTYPE_ORIGINAL_LINK_ATTR;
    }
}
