/*
 * Gives one tech object a view of its own links, with that object always as the owner. The query
 * methods pass the owner, and the caller's direction, name and type filters, to the repository's
 * link store. GetByIds instead builds links itself: it reads link rows from the Loodsman client,
 * loads both end objects, resolves the link type and object-type link from the model, and wraps
 * each as a TechObjectsLink. Create adds a parent-to-child link on the server and wraps the
 * returned id the same way. The explicit interface members forward to the public ones, which
 * return the concrete types.
 */
using Welletec.Vertical.Loodsman;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Welletec.Vertical.Core.Loodsman;

internal class TechObjectLinksSource : ITechObjectLinksSource
{
    private readonly TechObject _Owner;
    /// <summary>
    /// Read once from the owner in the constructor; every query and the create call go through this
    /// repository and its client and model.
    /// </summary>
    private readonly TechDataRepository _Repository;

    /// <summary>
    /// owner must not be null, because its Repository is read here.
    /// </summary>
    public TechObjectLinksSource(TechObject owner)
    {
        _Owner = owner;
        _Repository = owner.Repository;
    }

    public async Task<IReadOnlyList<ITechObjectsLink>> GetAllByDirection(TechObjectsTypesLinkDirection direction, CancellationToken cancellationToken)
    {
        return await _Repository.ObjectsLinks.GetObjectLinks(_Owner, direction, cancellationToken);
    }

    public async Task<IReadOnlyList<ITechObjectsLink>> Find(string linkName, TechObjectsTypesLinkDirection direction, CancellationToken cancellationToken)
    {
        // Passes an empty type name where the next overload passes typeName; note that
        // ObjectsLinks.Find takes typeName before direction, while ObjectsLinks.Any takes it
        // after.
        return await _Repository.ObjectsLinks.Find(_Owner, linkName, string.Empty, direction, cancellationToken);
    }

    public async Task<IReadOnlyList<ITechObjectsLink>> Find(string linkName, TechObjectsTypesLinkDirection direction, string typeName, CancellationToken cancellationToken)
    {
        return await _Repository.ObjectsLinks.Find(_Owner, linkName, typeName, direction, cancellationToken);
    }

    public async Task<IReadOnlyList<ITechObjectsLink>> Find(ITechObject obj, CancellationToken cancellationToken)
    {
        // Direction is fixed to HierarchyUp; the caller cannot choose it in this overload.
        return await _Repository.ObjectsLinks.GetObjectsLinks(_Owner, obj, TechObjectsTypesLinkDirection.HierarchyUp, cancellationToken);
    }

    public async Task<bool> Any(string linkName, TechObjectsTypesLinkDirection direction, CancellationToken cancellationToken)
    {
        return await _Repository.ObjectsLinks.Any(_Owner, linkName, direction, cancellationToken);
    }

    public async Task<bool> Any(string linkName, TechObjectsTypesLinkDirection direction, string typeName, CancellationToken cancellationToken)
    {
        return await _Repository.ObjectsLinks.Any(_Owner, linkName, direction, typeName, cancellationToken);
    }

    public async Task<TechObjectsLink?> GetById(int id, CancellationToken cancellationToken)
    {
        // Reuses GetByIds with a one-element array and returns null when no link with that id
        // comes back. The cast holds because GetByIds only adds TechObjectsLink instances.
        return (TechObjectsLink?)(await GetByIds(new[] { id }, cancellationToken)).FirstOrDefault(item => item.Id == id);
    }

    public async Task<IReadOnlyList<ITechObjectsLink>> GetByIds(IEnumerable<int> ids, CancellationToken cancellationToken)
    {
        var result = new List<ITechObjectsLink>();
        // Only rows of the Parents-mode DTO type are kept; these give the link id, name, parent id
        // and child id.
        var data = (await _Repository.LoodsmanClient.ObjectInfo
                                     .GetInfoAboutLinksByIdsAsync(ids, GetInfoAboutLinkMode.Parents, cancellationToken))
                                     .OfType<GetInfoAboutLinkMode2OutputDto>()
                                     .ToList();
        // With no rows there is nothing to build, so the second client request is skipped.
        if (data.Count == 0)
        {
            return result;
        }
        // A second request in ParentsAndAttributes mode is used only to read MaxQuantity further
        // down.
        var generalDataSource = (await _Repository.LoodsmanClient.ObjectInfo
                                                  .GetInfoAboutLinksByIdsAsync(ids, GetInfoAboutLinkMode.ParentsAndAttributes, cancellationToken))
                                                  .OfType<GetInfoAboutLinkMode1OutputDto>()
                                                  .ToList();
        // Both ends of every row are fetched in one call over the distinct ids, null results are
        // dropped, and the rest are keyed by Id for lookup in the loop.
        var linksSubjects = (await _Repository.Objects.GetByIds(data.SelectMany(item => new[] { item.IdParent, item.IdChild }).Distinct(), cancellationToken))
            .Where(item => item != null)
            .ToDictionary(item => item.Id, item => item);
        // Walks the requested ids rather than the rows, so results follow the caller's order; an
        // id with no row is skipped, and an id listed twice yields two links.
        foreach (var id in ids)
        {
            var item = data.FirstOrDefault(item => item.IdLink == id);
            if (item != null)
            {
                // The parent becomes the link object and the child the subject; if either was not
                // loaded, the whole call fails rather than returning a partial list.
                if (!linksSubjects.TryGetValue(item.IdParent, out var linkObject) || !linksSubjects.TryGetValue(item.IdChild, out var subject))
                {
                    throw new TechDataRepositoryException(Resources.FailedToGetLink);
                }
                // The subject is rebuilt with the link id as its second argument, as Create does
                // for the child.
                TechObject linkSubject = new(subject.ToDto(), id, _Repository);
                var linkType = _Repository.Model.LinksTypes.GetByName(item.Name);
                // The object-type link is looked up from parent type to child type with
                // HierarchyDown; a null result from Find or an empty sequence both lead to the
                // exception below.
                var objectsTypeLink = _Repository.Model.ObjectsTypesLinks.Find(linkObject.Type, linkSubject.Type, linkType, TechObjectsTypesLinkDirection.HierarchyDown)?.FirstOrDefault();
                if (objectsTypeLink == null)
                {
                    throw new TechDataRepositoryException(Resources.FailedToGetLink);
                }
                // A maximum is read only when the object-type link counts quantity, and stays null
                // if no attribute row has this id. For example, a quantity link whose row has
                // MaxQuantity 5 gets 5, and a non-quantity link gets null.
                double? maxQuantity = objectsTypeLink.IsQuantity
                                      ? generalDataSource?.FirstOrDefault(item => item.Id == id)?.MaxQuantity
                                      : null;
                bool isExternal = false;
                result.Add(new TechObjectsLink(item.IdLink, linkObject, linkSubject, objectsTypeLink, isExternal, maxQuantity, _Repository));
            }
        }

        return result;
    }

    public async Task<TechObjectsLink> Create(ITechObject object2, ITechLinkType linkType, CancellationToken cancellationToken)
    {
        // The owner is the parent and object2 the child, as the DTO fields below show.
        var object1 = _Owner;
        var upLinkInput = new UpLinkInputDto
        {
            ParentType = object1.Type.Name,
            ParentProduct = object1.Name,
            ParentVersion = object1.Version,
            ChildType = object2.Type.Name,
            ChildProduct = object2.Name,
            ChildVersion = object2.Version,
            LinkType = linkType.Name
        };
        // The server creates the link and returns its id, which becomes the new link's Id.
        var id = await _Repository.LoodsmanClient.EditObject.UpLinkAsync(upLinkInput, cancellationToken);
        // Runs after UpLinkAsync, so when First throws because no object-type link matches, the
        // server call has already been made.
        var objectsTypeLink = _Repository.Model.ObjectsTypesLinks.Find(object1.Type, object2.Type, linkType, TechObjectsTypesLinkDirection.HierarchyDown).First();
        double? maxQuantity = null;
        bool isExternal = false;

        // A freshly created link always starts with no maximum quantity and as not external.
        return new TechObjectsLink(id, new TechObject(object1.ToDto(), null, _Repository), new TechObject(object2.ToDto(), id, _Repository), objectsTypeLink, isExternal, maxQuantity, _Repository);
    }

    public async Task<IReadOnlyList<ITechObjectsLink>> GetAllRecursive(CancellationToken cancellationToken)
    {
        return await _Repository.ObjectsLinks.GetAllRecursive(_Owner, cancellationToken);
    }

    /// <summary>
    /// Each explicit interface member below only awaits the public method of the same shape and
    /// returns its result as the interface type.
    /// </summary>
    async Task<IReadOnlyList<ITechObjectsLink>> ITechObjectLinksSource.GetAllByDirection(TechObjectsTypesLinkDirection direction, CancellationToken cancellationToken)
    {
        return await GetAllByDirection(direction, cancellationToken);
    }

    async Task<ITechObjectsLink?> ITechObjectLinksSource.GetById(int id, CancellationToken cancellationToken)
    {
        return await GetById(id, cancellationToken);
    }

    async Task<IReadOnlyList<ITechObjectsLink>> ITechObjectLinksSource.GetByIds(IEnumerable<int> ids, CancellationToken cancellationToken)
    {
        return await GetByIds(ids, cancellationToken);
    }

    async Task<IReadOnlyList<ITechObjectsLink>> ITechObjectLinksSource.Find(string linkName, TechObjectsTypesLinkDirection direction, CancellationToken cancellationToken)
    {
        return await Find(linkName, direction, cancellationToken);
    }

    async Task<IReadOnlyList<ITechObjectsLink>> ITechObjectLinksSource.Find(ITechObject obj, CancellationToken cancellationToken)
    {
        return await Find(obj, cancellationToken);
    }

    async Task<IReadOnlyList<ITechObjectsLink>> ITechObjectLinksSource.Find(string linkName, TechObjectsTypesLinkDirection direction, string typeName, CancellationToken cancellationToken)
    {
        return await Find(linkName, direction, typeName, cancellationToken);
    }

    async Task<bool> ITechObjectLinksSource.Any(string linkName, TechObjectsTypesLinkDirection direction, CancellationToken cancellationToken)
    {
        return await Any(linkName, direction, cancellationToken);
    }

    async Task<bool> ITechObjectLinksSource.Any(string linkName, TechObjectsTypesLinkDirection direction, string typeName, CancellationToken cancellationToken)
    {
        return await Any(linkName, direction, typeName, cancellationToken);
    }

    async Task<ITechObjectsLink> ITechObjectLinksSource.Create(ITechObject object2, ITechLinkType linkType, CancellationToken cancellationToken)
    {
        return await Create(object2, linkType, cancellationToken);
    }

    async Task<IReadOnlyList<ITechObjectsLink>> ITechObjectLinksSource.GetAllRecursive(CancellationToken cancellationToken)
    {
        return await GetAllRecursive(cancellationToken);
    }
}
