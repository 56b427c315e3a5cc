/*
 * Reads links between technical objects from the Loodsman API and turns the returned rows into
 * link objects typed by the repository model. Most public queries first map the requested
 * direction to one or two boolean inverse flags via ConvertDirectionToList and query Loodsman once
 * per flag. They then turn each row into a TechObject through a ConvertDto overload and pair it
 * with the source object in CreateLinkDescription, which drops rows whose object types have no
 * matching type link in the model. Whether a converted object is read-only depends on the
 * repository context's checkout, via GetIsReadOnly. GetAllRecursive opens a temporary checkout
 * around its tree read when the repository has none, and cancels it afterwards.
 */
using Welletec.Vertical.Loodsman;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Welletec.Vertical.Core.Loodsman
{
    /// <summary>
    /// Источник связей объектов на основе статической структуры.
    /// </summary>
    internal class TechObjectsStaticLinksSource : TechObjectsLinksSourceBase
    {
        /// <summary>
        /// Создает новый экземпляр <see cref="TechObjectsStaticLinksSource"/>
        /// </summary>
        /// <param name="repository">Репозиторий, которому принадлежит источник.</param>
        public TechObjectsStaticLinksSource(TechDataRepository repository) : base(repository)
        {
        }

        /// <inheritdoc/>
        public override async Task<IReadOnlyList<ITechObjectsLink>> GetObjectLinks(ITechObject techObject, TechObjectsTypesLinkDirection direction, CancellationToken cancellationToken)
        {
            var loodsmanClient = Repository.LoodsmanClient;
            var model = Repository.Model;

            // One query runs per flag from ConvertDirectionToList, concurrently; Task.WhenAll
            // keeps input order, so with Both the direct links (flag false) come before the
            // inverse ones in the flattened list. An empty flag list yields an empty result.
            return (await Task.WhenAll(ConvertDirectionToList(direction).Select(async loodsmanDirection =>
            {
                var links = new List<ITechObjectsLink>();
                var linkedObjects = await loodsmanClient.ObjectInfo.GetLObjsAsync(techObject.Id, loodsmanDirection, cancellationToken);

                // With no linked rows the property query is skipped, so an empty id string is
                // never sent.
                if (!linkedObjects.Any())
                {
                    return links;
                }

                // A copy of the source object, built from its DTO with a default link id, serves
                // as the fixed end of every link produced by this pass.
                var refObj1 = new TechObject(techObject.ToDto(), default, Repository);
                // Version ids go out as one comma-separated string, e.g. ids 10, 11 and 12 become
                // "10,11,12", so properties for all linked objects come back in a single call.
                var ids = string.Join(',', linkedObjects.Select(item => item.VersionId.ToString()));
                // Rows are keyed by IdVersion for lookup per linked object; ToDictionary throws if
                // two returned rows share an IdVersion.
                var objects = (await Repository.LoodsmanClient.ObjectInfo.GetPropObjectsAsync(ids, 0, cancellationToken)).ToDictionary(o => o.IdVersion, o => o);
                foreach (var lo in linkedObjects)
                {
                    // A linked object with no property row, or whose link type id is unknown to
                    // the model, is skipped rather than failing the whole query.
                    var prop = objects.GetValueOrDefault(lo.VersionId);
                    if (prop is not null)
                    {
                        var convertObject2 = new TechObject(ConvertDto(prop), lo.LinkId, Repository);
                        var linkType = model.LinksTypes.GetByExternalId(lo.LinkTypeId);
                        if (linkType is not null)
                        {
                            // The flag is negated because false means a direct query, so the
                            // direct pass reaches CreateLinkDescription with isDirectLink set to
                            // true.
                            var descriptionLink = CreateLinkDescription(refObj1, convertObject2, lo.LinkId, linkType, !loodsmanDirection, lo.MaxQuantity);
                            if (descriptionLink is not null)
                            {
                                links.Add(descriptionLink);
                            }
                        }
                    }
                }

                return links;
            }))).SelectMany(x => x).ToList().AsReadOnly();
        }

        /// <inheritdoc/>
        public override async Task<IReadOnlyList<ITechObjectsLink>> GetObjectsLinks(ITechObject object1, ITechObject object2, TechObjectsTypesLinkDirection direction, CancellationToken cancellationToken)
        {
            var loodsmanClient = Repository.LoodsmanClient;
            var result = new List<ITechObjectsLink>();

            // Вызов функции API Лоцмана ObjectInfo.GetLinks
            var objectLinks = await loodsmanClient.ObjectInfo.GetLinksAsync(object1.Id, object2.Id, cancellationToken);
            foreach (var link in objectLinks)
            {
                // link.Flag == 1 => прямая связь (object1 -> object2)
                TechObjectsTypesLinkDirection linkDirection =
                    link.Flag == 1 ?
                        TechObjectsTypesLinkDirection.Direct :
                        TechObjectsTypesLinkDirection.Inverse;

                // Фильтруем, если direction не Both, а конкретно Direct/Inverse
                if (direction != TechObjectsTypesLinkDirection.Both && linkDirection != direction)
                {
                    continue;
                }

                // First throws InvalidOperationException when the model has no type link for these
                // two types, link type and direction, which aborts the whole call; here nothing is
                // skipped as in CreateLinkDescription.
                var objectsTypesLink =
                    Repository.Model.ObjectsTypesLinks.Find(
                        object1.Type,
                        object2.Type,
                        Repository.Model.LinksTypes.GetByName(link.LinkType),
                        linkDirection).First();

                // object1 is always the first end and the quantity is left null, whatever the
                // link's direction.
                var techLink = new TechObjectsLink(link.IdLink, object1, object2, objectsTypesLink, false, null, Repository);
                result.Add(techLink);
            }
            return result;
        }

        /// <inheritdoc />
        public override async Task<IReadOnlyList<ITechObjectsLink>> Find(List<ITechObject> objects, IEnumerable<string> linkNames, TechObjectsTypesLinkDirection direction, CancellationToken cancellationToken)
        {
            if (objects is null)
            {
                throw new ArgumentNullException(nameof(objects));
            }

            var links = new List<ITechObjectsLink>();
            // linkTypes is a lazy query over the model, evaluated again by Any, by the id join and
            // by each task's lookup below.
            var linkTypes = Repository.Model.LinksTypes.Where(item => linkNames.Contains(item.Name));

            // When no requested name matches a model link type, Loodsman is not called at all.
            if (!linkTypes.Any())
            {
                return links;
            }

            var loodsmanDirections = ConvertDirectionToList(direction);
            // All object ids are sent in one comma-separated string so a single call per direction
            // covers every object.
            var ids = string.Join(",", objects.Select(item => item.Id));
            var linkTypeIds = string.Join(",", linkTypes.Select(item => item.ExternalId.ToString()));

            var tasks = new List<Task<TechObjectsLink>>();
            // Directions are queried one after the other here, not concurrently; a null answer for
            // one direction only skips that direction.
            foreach (var directionInverse in loodsmanDirections)
            {
                var linkedObjects = await Repository.LoodsmanClient.ObjectInfo.GetLinkedObjectsForObjectsAsync(ids, linkTypeIds, directionInverse, cancellationToken);

                if (linkedObjects is null)
                {
                    continue;
                }

                foreach (var link in linkedObjects)
                {
                    // Each row is converted on the thread pool; the lambda captures this
                    // iteration's link and direction flag.
                    tasks.Add(Task.Run(() =>
                    {
                        // The link type is looked up first among the requested types and then in
                        // the whole model, so a row whose type name matches neither reaches
                        // CreateLinkDescription with a null type.
                        var linkType = linkTypes.FirstOrDefault(item => item.Name == link.LinkTypeName);

                        if (linkType is null)
                        {
                            linkType = Repository.Model.LinksTypes.FirstOrDefault(item => item.Name == link.LinkTypeName);
                        }

                        // First throws if a row names a parent id that is not among the passed
                        // objects.
                        var parentObject = objects.First(item => item.Id == link.IdParent);
                        var objectInfo = ConvertDto(link);

                        // The parent is the fixed end; the negated flag tells
                        // CreateLinkDescription whether the parent is the source or the target.
                        return CreateLinkDescription(parentObject, objectInfo, link.IdLink, linkType, !directionInverse, link.MaxQuantity);
                    }));
                }
            }

            await Task.WhenAll(tasks);

            // Rows that CreateLinkDescription rejected give null results and are dropped; order
            // follows the flag order, then the order of returned rows.
            return tasks.Where(task => task.Result is not null).Select(task => task.Result).ToList();
        }

        /// <inheritdoc />
        public override async Task<IReadOnlyList<ITechObjectsLink>> Find(ITechObject techObject, string linkName, string linkedObjectsTypeNameFilter, TechObjectsTypesLinkDirection direction, CancellationToken cancellationToken)
        {
            if (techObject is null)
            {
                throw new ArgumentNullException(nameof(techObject));
            }

            var getLinksTasks = new List<Task<IReadOnlyList<ITechObjectsLink>>>();

            // подзадача: обратные связи
            if (direction != TechObjectsTypesLinkDirection.Direct)
            {
                // The inverse pass runs for every direction except Direct, so Both starts both
                // passes, and inverse results come first in the returned list.
                getLinksTasks.Add(Task.Run(async () =>
                {
                    return await Find(techObject, linkName, linkedObjectsTypeNameFilter, isDirectLink: false, cancellationToken);
                }));
            }

            // подзадача: прямые связи
            if (direction != TechObjectsTypesLinkDirection.Inverse || !getLinksTasks.Any())
            {
                getLinksTasks.Add(Task.Run(async () =>
                {
                    return await Find(techObject, linkName, linkedObjectsTypeNameFilter, isDirectLink: true, cancellationToken);
                }));
            }

            await Task.WhenAll(getLinksTasks);

            // Each subtask's list is flattened in the order the tasks were added.
            return getLinksTasks.SelectMany((task) => task.Result).ToList();
        }

        /// <inheritdoc />
        public override async Task<bool> Any(ITechObject techObject, string linkName, TechObjectsTypesLinkDirection direction, CancellationToken cancellationToken)
        {
            if (techObject is null)
            {
                throw new ArgumentNullException(nameof(techObject));
            }

            var loodsmanClient = Repository.LoodsmanClient;

            // One flag gives one query and Both gives two, run concurrently; an empty flag list
            // makes the result false.
            var loodsmanDirection = ConvertDirectionToList(direction);

            return (await Task.WhenAll(
                loodsmanDirection.Select(async (loodsmanDirection) =>
                {
                    // Only rows with a positive LinkId count as links, so any such row in either
                    // direction makes the result true.
                    var linksIds = (await loodsmanClient.ObjectInfo.GetLinkedObjects2Async(
                        techObject.Id,
                        linkName,
                        loodsmanDirection,
                        false,
                        false,
                        cancellationToken)).Where(item => item.LinkId > 0);

                    return linksIds.Any();
                })))
                .Contains(true);
        }

        /// <inheritdoc/>
        public override async Task<bool> Any(ITechObject techObject, string linkName, TechObjectsTypesLinkDirection direction, string typeName, CancellationToken cancellationToken)
        {
            var loodsmanDirections = ConvertDirectionToList(direction);

            var loodsmanClient = Repository.LoodsmanClient;

            // Both directions are checked concurrently and the answer is true if either direction
            // has a matching linked object.
            return (await Task.WhenAll(loodsmanDirections.Select(async (loodsmanDirection) =>
                {
                    var linkedObjects = await loodsmanClient.ObjectInfo.GetLinkedObjects2Async(techObject.Id, linkName, loodsmanDirection, false, false, cancellationToken);
                    var typeIds = linkedObjects.Where(item => item.LinkId > 0).Select(item => item.TypeId).ToList();

                    // This matches model object types by ExternalId against the TypeId values of
                    // the returned rows.
                    var linkedObjectTypes = Repository.Model.ObjectsTypes.Where(type => typeIds.Contains(type.ExternalId)).ToList();

                    // True when any model type of a linked object passes IsInstanceOf against
                    // typeName; a row type id unknown to the model contributes nothing.
                    return linkedObjectTypes.Any(type => IsInstanceOf(type.Id, typeName));
                })))
                .Any(hasMatchingLinks => hasMatchingLinks);
        }

        /// <inheritdoc />
        public override async Task<IReadOnlyList<TechObjectFindPathResult>> FindObjectsPath(
            int objectId1,
            int objectId2,
            CancellationToken cancellationToken)
        {
            // objectId2 is sent as the version and objectId1 as the context string, so the two ids
            // play different roles in the request.
            var findPathOutputs = await Repository.LoodsmanClient.ObjectInfo.FindPathAsync(
                new FindPathInputDto()
                {
                    IdVersion = objectId2,
                    Context = objectId1.ToString()
                },
                cancellationToken);

            // A null answer is returned as an empty list instead of null.
            if (findPathOutputs == null)
            {
                return new List<TechObjectFindPathResult>();
            }

            return findPathOutputs.Select(ConvertDto).ToList();
        }

        public override async Task<IReadOnlyList<ITechObjectsLink>> GetAllRecursive(ITechObject techObject, CancellationToken cancellationToken)
        {
            var childrenLinks = new List<ITechObjectsLink>();

            string? checkoutId = null;

            ICollection<GetFullTreeOutputDto>? tree = null;

            // A temporary checkout is opened only when the repository context has none; with an
            // existing checkout the tree is read directly in it.
            if (Repository.Context.CheckoutId == 0)
            {
                var id = await Repository.LoodsmanClient.CheckOut.CheckOutAsync(string.Empty, string.Empty, string.Empty, default, cancellationToken);

                // An empty id from CheckOutAsync means no temporary checkout, so the tree is read
                // without connecting and nothing is cancelled later.
                if (!string.IsNullOrEmpty(id))
                {
                    checkoutId = id;
                }
            }

            try
            {
                if (!string.IsNullOrEmpty(checkoutId))
                {
                    await Repository.LoodsmanClient.CheckOut.ConnectToCheckOutAsync(checkoutId,
                        Repository.LoodsmanClient.Database,
                        cancellationToken);
                }

                tree = await Repository.LoodsmanClient.ObjectInfo.GetFullTreeAsync(techObject.Id.ToString(),
                    0,
                    cancellationToken);
            }
            finally
            {
                // The temporary checkout is cancelled even if connecting or reading the tree
                // throws or is cancelled, so it is not left open. The repository's own checkout is
                // never cancelled here.
                if (!string.IsNullOrEmpty(checkoutId))
                {
                    var input = new CheckOutInDbInputDto()
                    {
                        CheckOutName = checkoutId,
                        DbName = Repository.LoodsmanClient.Database
                    };

                    // CancellationToken.None lets the cancel request run even when the caller's
                    // token has already fired.
                    await Repository.LoodsmanClient.CheckOut.CancelCheckOut2Async(input, CancellationToken.None);
                }
            }

            // A tree with no row whose IdParent is the requested object is treated as having no
            // children.
            if (tree == null || !tree.Any(item => item.IdParent == techObject.Id))
            {
                return childrenLinks;
            }

            // Links are loaded by the IdLink of every returned tree row, not only the rows whose
            // parent is the requested object.
            var links = await Repository.ObjectsLinks.GetByIds(tree.Select(item => item.IdLink), cancellationToken);

            if (links != null)
            {
                childrenLinks = links.ToList();
            }

            return childrenLinks;
        }

        [return: NotNullIfNotNull(nameof(from))]
        private TechObjectDto? ConvertDto(GetPropObjects2OutputDto? from)
        {
            // Loodsman type and state ids are mapped to model ids; an unknown type or state
            // becomes 0.
            var type = Repository.Model.ObjectsTypes.GetByExternalId(from.IdType);
            var state = Repository.Model.StatesTypes.FirstOrDefault(item => item.ExternalId == from.IdState);

            // Only this overload fills FamilyId from MainId and ExternalId from Location; the
            // others leave them unset.
            var objectInfo = new TechObjectDto()
            {
                Id = from.IdVersion,
                DisplayName = from.Product,
                Name = from.Product,
                TypeId = type?.Id ?? 0,
                StateId = state?.Id ?? 0,
                AccessLevel = from.AccessLevel,
                CheckoutId = from.IdLock,
                Version = from.Version,
                IsReadOnly = GetIsReadOnly(from.IdLock, from.AccessLevel),
                FamilyId = from.MainId,
                ExternalId = from.Location
            };

            return objectInfo;
        }

        [return: NotNullIfNotNull(nameof(from))]
        private TechObject ConvertDto(GetLinkedObjectsForObjectsOutputDto? from)
        {
            var type = Repository.Model.ObjectsTypes.GetByExternalId(from.IdType);
            var state = Repository.Model.StatesTypes.FirstOrDefault(item => item.ExternalId == from.IdState);

            // The object id comes from IdChild, and the returned TechObject carries the row's
            // IdLink as its link id.
            var objectInfo = new TechObjectDto()
            {
                Id = from.IdChild,
                DisplayName = from.Product,
                Name = from.Product,
                TypeId = type?.Id ?? 0,
                StateId = state?.Id ?? 0,
                AccessLevel = from.AccessLevel,
                CheckoutId = from.IdLock,
                Version = from.Version,
                IsReadOnly = GetIsReadOnly(from.IdLock, from.AccessLevel)
            };

            return new TechObject(objectInfo, from.IdLink, Repository);
        }

        [return: NotNullIfNotNull(nameof(from))]
        private TechObject? ConvertDto(GetLinkedObjects2OutputDto? from)
        {
            var type = Repository.Model.ObjectsTypes.GetByExternalId(from.TypeId);
            var state = Repository.Model.StatesTypes.FirstOrDefault(item => item.ExternalId == from.StateId);

            // The object id comes from VersionId, and the returned TechObject carries the row's
            // LinkId.
            var objectInfo = new TechObjectDto()
            {
                Id = from.VersionId,
                DisplayName = from.Product,
                Name = from.Product,
                TypeId = type?.Id ?? 0,
                StateId = state?.Id ?? 0,
                AccessLevel = from.AccessLevel,
                CheckoutId = from.LockId,
                Version = from.Version,
                IsReadOnly = GetIsReadOnly(from.LockId, from.AccessLevel)
            };

            return new TechObject(objectInfo, from.LinkId, Repository);
        }

        [return: NotNullIfNotNull(nameof(from))]
        private TechObjectFindPathResult? ConvertDto(FindPathOutputDto? from)
        {
            // Each path step keeps its object version id, link type name and level as returned.
            var output = new TechObjectFindPathResult()
            {
                ObjectId = from.IdVersion,
                LinkTypeName = from.LinkType,
                Level = from.Level
            };

            return output;
        }

        /// <summary>
        /// Проверяет, доступен ли объект только для чтения или находится на редактировании.
        /// </summary>
        /// <param name="checkoutId">Идентификатор редактирования. 0, если объект не редактируется.</param>
        /// <param name="accessLevel">Уровень доступа к объекту.</param>
        /// <returns>true, если объект доступен только для чтения.</returns>
        private bool GetIsReadOnly(int checkoutId, int accessLevel)
        {
            // Редактирование не выполняется - все в режиме просмотра.
            if (Repository.Context.CheckoutId == 0)
            {
                return true;
            }

            // Объект находится на другом редактировании.
            if (checkoutId > 0 && Repository.Context.CheckoutId != checkoutId)
            {
                // For example, with context checkout 5, an object locked by checkout 7 is
                // read-only, while one locked by 5 or not locked (0) goes on to the access check.
                return true;
            }

            // У редактируемого объекта нет Redact-доступа.
            if (accessLevel < (int)TechObjectAccessLevel.ReadWrite)
            {
                return true;
            }

            // Reached only when the context has a checkout, the object is unlocked or in that
            // checkout, and access is at least ReadWrite.
            return false;
        }

        private TechObjectsLink? CreateLinkDescription(ITechObject obj1, ITechObject obj2, int linkId, ITechLinkType? linkType, bool isDirectLink, double? quantity)
        {
            // The type link is always looked up in its direct orientation: for an inverse row the
            // two object types are swapped, so both passes match the same model entry.
            var objectsTypesLink = isDirectLink
                ? Repository.Model.ObjectsTypesLinks.Find(
                    obj1.Type,
                    obj2.Type,
                    linkType,
                    TechObjectsTypesLinkDirection.Direct)
                    ?.FirstOrDefault()
                : Repository.Model.ObjectsTypesLinks.Find(
                    obj2.Type,
                    obj1.Type,
                    linkType,
                    TechObjectsTypesLinkDirection.Direct)
                    ?.FirstOrDefault();

            // With no matching type link, including when Find returns null, the row is rejected
            // with null.
            if (objectsTypesLink is null)
            {
                return null;
            }

            // Ends are swapped for inverse rows, so the link always runs from the model's source
            // type to its target, e.g. an inverse row seen from B with partner A becomes a link
            // from A to B.
            return new TechObjectsLink(
                linkId,
                isDirectLink ? obj1 : obj2,
                isDirectLink ? obj2 : obj1,
                objectsTypesLink,
                false,
                quantity,
                Repository);
        }

        private async Task<IReadOnlyList<ITechObjectsLink>> Find(ITechObject techObject, string linkName, string linkedObjectsTypeNameFilter, bool isDirectLink, CancellationToken cancellationToken)
        {
            // An unknown link name returns an empty list without calling Loodsman.
            var linkType = Repository.Model.LinksTypes.FirstOrDefault(item => item.Name == linkName);

            if (linkType is null)
            {
                return new List<ITechObjectsLink>();
            }

            var requiredObjectType = !string.IsNullOrEmpty(linkedObjectsTypeNameFilter) ? Repository.Model.ObjectsTypes.GetByName(linkedObjectsTypeNameFilter) : null;

            // A filter naming an unknown type yields no results rather than being ignored.
            if (!string.IsNullOrEmpty(linkedObjectsTypeNameFilter) && requiredObjectType is null)
            {
                return new List<ITechObjectsLink>();
            }

            // Loodsman takes an inverse flag, so the direct pass passes false and the inverse pass
            // true.
            var linkedObjects = await Repository.LoodsmanClient.ObjectInfo.GetLinkedObjects2Async(
                techObject.Id,
                linkName,
                !isDirectLink,
                false,
                false,
                cancellationToken);

            var tasks = new List<Task<ITechObjectsLink>>();

            foreach (var link in linkedObjects.Where(item => item.LinkId > 0))
            {
                tasks.Add(Task.Run<ITechObjectsLink>(() =>
                {
                    if (requiredObjectType is not null)
                    {
                        var linkPart = Repository.Model.ObjectsTypes.GetByExternalId(link.TypeId);

                        // The filter accepts the exact type or any type derived from it; a row
                        // whose type id is unknown to the model is rejected.
                        if (linkPart is null || (linkPart != requiredObjectType && !linkPart.IsDerivedFrom(requiredObjectType)))
                        {
                            return null;
                        }
                    }

                    var objectInfo = ConvertDto(link);

                    return CreateLinkDescription(techObject, objectInfo, link.LinkId, linkType, isDirectLink, link.MaxQuantity);
                }));
            }

            await Task.WhenAll(tasks);

            // Rejected rows produce null results and are dropped; the rest keep the order of the
            // returned rows.
            return tasks.Where(task => task.Result is not null).Select((task) => task.Result).ToList();
        }

        /// <summary>
        /// Maps a direction to Loodsman inverse flags: Direct gives [false], Inverse gives [true],
        /// Both gives [false, true] in that order, and any other value gives an empty list, so the
        /// callers that use it query nothing.
        /// </summary>
        private List<bool> ConvertDirectionToList(TechObjectsTypesLinkDirection direction)
        {
            var loodsmanDirections = new List<bool>();

            if (direction == TechObjectsTypesLinkDirection.Direct || direction == TechObjectsTypesLinkDirection.Both)
            {
                loodsmanDirections.Add(false);
            }

            if (direction == TechObjectsTypesLinkDirection.Inverse || direction == TechObjectsTypesLinkDirection.Both)
            {
                loodsmanDirections.Add(true);
            }

            return loodsmanDirections;
        }
    }
}
