/*
 * Loads, deletes, copies and traces links between technical objects by calling the repository's
 * remote client and turning the returned rows into TechObjectsLink instances. Reads go through
 * GetByIds, which makes two link-info requests and one batch object lookup, then checks each link
 * against the model's allowed type links. GetById and both path searches reuse it. The path
 * searches take a full tree for a root object and walk upward from a child node, collecting link
 * ids, which are then turned into link objects. The repository given to the constructor is the one
 * shared dependency, and the explicit interface members forward to the public methods.
 */
using Welletec.Vertical.Loodsman;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Welletec.Vertical.Core.Loodsman;
    
    
    internal abstract partial class TechObjectsLinksSourceBase : ITechObjectsLinksSource
    {
        /// <summary>
        /// Shared by every method: supplies the remote client, the type model, the session context
        /// and the objects and links sources.
        /// </summary>
        protected readonly TechDataRepository Repository;

        protected TechObjectsLinksSourceBase(TechDataRepository repository)
        {
            Repository = repository;
        }

        /// <summary>
        /// Asks GetByIds for a single id and picks the matching entry, so the result is null when
        /// the service has no row for that link. The cast holds because GetByIds only ever adds
        /// TechObjectsLink instances.
        /// </summary>
        public async Task<TechObjectsLink> GetById(int id, CancellationToken cancellationToken) => (TechObjectsLink)(await GetByIds(new[] { id }, cancellationToken)).FirstOrDefault(item => item.Id == id);

        /// <summary>
        /// The result follows the order of the requested ids, and ids without a parent row are
        /// skipped. It throws TechDataRepositoryException when either end object can't be loaded or
        /// the model has no parent-direction type link for the pair and link name. Both requests
        /// and the loop enumerate ids, so it should be a collection that can be read more than
        /// once.
        /// </summary>
        public async Task<IReadOnlyList<ITechObjectsLink>> GetByIds(IEnumerable<int> ids, CancellationToken cancellationToken)
        {
            var result = new List<ITechObjectsLink>();
            var metadataData = await Repository.LoodsmanClient.ObjectInfo.GetInfoAboutLinksByIdsAsync(ids, GetInfoAboutLinkMode.Parents, cancellationToken);
            // 2 - для списка идентификаторов объектов
            var data = metadataData.OfType<GetInfoAboutLinkMode2OutputDto>().ToList();
            // With no parent rows there is nothing to build, so the second request and the object
            // lookup are skipped.
            if (data.Count == 0)
                return result;

            // The second request, in the mode with attributes, is used only to read MaxQuantity
            // for quantity links.
            metadataData = await Repository.LoodsmanClient.ObjectInfo.GetInfoAboutLinksByIdsAsync(ids, GetInfoAboutLinkMode.ParentsAndAttributes, cancellationToken);
            var generalDataSource = metadataData.OfType<GetInfoAboutLinkMode1OutputDto>().ToList();

            // Both ends of all links are loaded in one batch. Distinct avoids asking twice for an
            // object shared by several links: for links 5→7 and 5→9, it requests objects 5, 7 and
            // 9 once each. Null results are dropped, so the dictionary holds only objects that
            // were found.
            var objects = (await Repository.Objects.GetByIds(data.SelectMany(item => new[] { item.IdParent, item.IdChild }).Distinct(), cancellationToken)).Where(item => item is not null).ToDictionary(item => item.Id, item => item);
            foreach (var id in ids)
            {
                // If several rows carry the same link id, the first one wins.
                var item = data.FirstOrDefault(item => item.IdLink == id);
                if (item is not null)
                {
                    if (!objects.TryGetValue(item.IdParent, out var parent) || !objects.TryGetValue(item.IdChild, out var child))
                        throw new TechDataRepositoryException(Resources.FailedToGetLink);
                    // The child is rebuilt from its DTO together with the link id, while the
                    // parent is used exactly as it was loaded.
                    var techChild = new TechObject(child.ToDto(), id, Repository);
                    var linkType = Repository.Model.LinksTypes.GetByName(item.Name);
                    // The type link is resolved from the parent type, the child type and the link
                    // type named in the row, and only the first Parent-direction match is used.
                    var objectTypesLink = Repository.Model.ObjectsTypesLinks.Find(parent.Type, techChild.Type, linkType, TechObjectsTypesLinkDirection.Parent)?.FirstOrDefault();
                    if (objectTypesLink is null)
                        throw new TechDataRepositoryException(Resources.FailedToGetLink);
                    double? maxQuantity = default;
                    // MaxQuantity is filled only for quantity links and otherwise stays null, even
                    // if the second request returned a value.
                    if (objectTypesLink.IsQuantity)
                    {
                        maxQuantity = generalDataSource?.FirstOrDefault(item => item.Id == id)?.MaxQuantity;
                    }
                    // Every link built here is marked as not external.
                    result.Add(new TechObjectsLink(item.IdLink, parent, techChild, objectTypesLink, isExternal: default, maxQuantity, Repository));
                }
            }

            return result;
        }

        /// <summary>
        /// Sends one up-link request with DelLink set for this id. Nothing here checks that the
        /// link exists first.
        /// </summary>
        public async Task DeleteById(int id, CancellationToken cancellationToken)
        {
            await Repository.LoodsmanClient.EditObject.UpLinkAsync(new UpLinkInputDto
            {
                DelLink = true,
                LinkId = id
            }, cancellationToken);
        }

        /// <summary>
        /// All deletions go out in a single request, so an empty list still sends one request with
        /// no items.
        /// </summary>
        public async Task DeleteByIds(List<int> ids, CancellationToken cancellationToken)
        {
            var objectsData = ids.Select(item => new UpLinkInputDto
            {
                DelLink = true,
                LinkId = item
            }).ToList();
            await Repository.LoodsmanClient.EditObject.UpLinksAsync(new UpLinksInputDto { ObjectsData = objectsData }, cancellationToken);
        }

        /// <summary>
        /// Wraps the single name in an array and delegates to the overload that takes several link
        /// names with the objects first.
        /// </summary>
        public async Task<IReadOnlyList<ITechObjectsLink>> Find(string linkName, TechObjectsTypesLinkDirection direction, List<ITechObject> objects, CancellationToken cancellationToken) =>
            await Find(objects, new[] { linkName }, direction, cancellationToken);

        /// <summary>
        /// Creates a link from object1 to object2 with copyLink's link type. It then copies only
        /// the attributes that the metadata marks with OnCreateCopy == 1. Attributes with id -1 are
        /// excluded first, and the new link is returned whether or not anything was copied.
        /// </summary>
        public async Task<ITechObjectsLink> CreateCopy(ITechObjectsLink copyLink, ITechObject object1, ITechObject object2, CancellationToken cancellationToken)
        {
            // Создаем ребро
            var newLink = await object1.Links.Create(object2, copyLink.ObjectsTypesLink.LinkType, cancellationToken);
            // Получаем атрибуты копируемого ребра
            var attributes = (await copyLink.Attributes.GetAll(cancellationToken)).Where(item => item.Id != -1)?.ToList();
            // Если древнее ребро без атрибутов, то новое возвращаем без изменений
            if (attributes?.Count == 0)
                return newLink;

            // Получаем атрибуты ребра, которые надо скопировать
            var linkAttrForCopy = await Repository.LoodsmanClient.MetadataCustom.GetTypesLinkAttributesByIdsAsync(
                object1.Type.ExternalId,
                object2.Type.ExternalId,
                copyLink.ObjectsTypesLink.LinkType.ExternalId,
                cancellationToken);
            // When the metadata call returns null, copyAttrs stays null and no filtering happens,
            // so every remaining attribute is copied.
            var copyAttrs = linkAttrForCopy?.Where(item => item.OnCreateCopy == 1).Select(item => item.Id);

            // Если у типов объектов и ребра есть атрибуты
            if (copyAttrs is not null)
            {
                // Фильтруем их
                attributes = attributes?.Where(item => copyAttrs.Contains(item.ObjectsTypesLinkAttribute.AttributeType.ExternalId)).ToList();
            }
            // Если у старого ребра есть атрибуты, которые надо скопировать
            if (attributes?.Count > 0)
            {
                // Копируем значения этих атрибутов
                await newLink.CopyAttributesValues(attributes, cancellationToken);
            }
            return newLink;
        }

        /// <summary>
        /// Builds the chain of links from rootObjectId down to the link's second object, ordered
        /// from the root. Any version of Object2 counts as the target. The walk starts at the last
        /// tree row whose child is one of those versions, or at link.Id when none matches. It then
        /// climbs by finding the last row whose child is the current parent, prepending each link
        /// id.
        /// </summary>
        public async Task<IReadOnlyList<ITechObjectsLink>> FindLinksPath(int rootObjectId, ITechObjectsLink link, CancellationToken cancellationToken)
        {
            var tree = await Repository.LoodsmanClient.ObjectInfo.GetFullTreeAsync(rootObjectId.ToString(), default, cancellationToken);
            if (tree is null || !tree.Any())
                return new List<ITechObjectsLink>();

            var versionsList = await Repository.LoodsmanClient.ObjectInfo.GetVersionList2Async(link.Object2.Type.ExternalId, link.Object2.Name, cancellationToken);
            // When no version list comes back, only the current object id is searched for.
            var versions = versionsList?.Select(item => item.IdVersion).ToList() ?? new List<int> { link.Object2.Id };

            var linksIds = new List<int>();
            // Example: with rows (link 10: 1→2) and (link 20: 2→3) and Object2 = 3, the walk
            // starts at 20. It then finds 10 as the row whose child is 2, and stops when no row
            // has child 1, giving [10, 20]. A link id of 0 also ends the loop.
            var nodeLinkId = tree.LastOrDefault(item => versions.Contains(item.IdChild))?.IdLink ?? link.Id;
            while (nodeLinkId != 0)
            {
                var node = tree.LastOrDefault(item => item.IdLink == nodeLinkId);
                nodeLinkId = default;
                if (node is not null)
                {
                    linksIds.Insert(0, node.IdLink);
                    nodeLinkId = default;
                    var next = tree.LastOrDefault(item => item.IdChild == node.IdParent);
                    if (next is not null)
                        nodeLinkId = next.IdLink;
                }
            }

            var result = new List<ITechObjectsLink>();
            // Limits concurrent GetById calls to Globals.BatchSize. Each task releases its slot in
            // finally, so a failed lookup still frees it.
            var semaphore = new SemaphoreSlim(Globals.BatchSize, Globals.BatchSize);
            var tasks = new List<Task>();
            foreach (var curLinkId in linksIds)
            {
                await semaphore.WaitAsync();
                tasks.Add(Task.Run(async () =>
                {
                    try
                    {
                        // A missing link throws inside the task, and Task.WhenAll then rethrows
                        // it, so the method returns no partial path.
                        var tl = await Repository.ObjectsLinks.GetById(curLinkId, cancellationToken);
                        if (tl is null)
                            throw new InvalidOperationException(Resources.NotFoundLinkBetweenObjectAndParentObject);

                        // List<T> is not thread-safe, so additions from the parallel tasks are
                        // serialized on the list itself.
                        lock (result)
                        {
                            result.Add(tl);
                        }
                    }
                    finally
                    {
                        semaphore.Release();
                    }
                }));
            }

            await Task.WhenAll(tasks);

            // Tasks finish in any order, so the result is sorted back into the root-to-leaf order
            // of linksIds.
            return result.OrderBy(o => linksIds.IndexOf(o.Id)).ToList();
        }

        /// <summary>
        /// Находит все связанные пути между 2 заданными объектами
        /// </summary>
        /// <param name="objectId1">Id верхнего объекта</param>
        /// <param name="objectId2">Id нижнего объекта</param>
        /// <returns>Каждый путь содержит все связи от одного, до другого объекта</returns>
        public async Task<IReadOnlyList<IReadOnlyList<ITechObjectsLink>>> FindAllLinksPaths(int objectId1, int objectId2, CancellationToken cancellationToken)
        {
            // Each returned path runs from objectId1 down to objectId2. The tree is read once and
            // indexed by child id. Paths are grown upward from objectId2 and fork whenever a node
            // has more than one parent row.
            var result = new List<IReadOnlyList<ITechObjectsLink>>();
            ICollection<GetFullTreeOutputDto> tree = null;
            string checkoutId = null;
            // A temporary checkout is opened only when the context has none. The tree is read
            // inside it, and the checkout is cancelled in finally with CancellationToken.None, so
            // a cancelled caller token can't skip the cleanup.
            if (Repository.Context.CheckoutId == 0)
            {
                var newCheckoutId = await Repository.LoodsmanClient.CheckOut.CheckOutAsync(string.Empty, string.Empty, string.Empty, default, cancellationToken);
                if (!string.IsNullOrEmpty(newCheckoutId))
                    checkoutId = newCheckoutId;
            }

            try
            {
                if (!string.IsNullOrEmpty(checkoutId))
                    await Repository.LoodsmanClient.CheckOut.ConnectToCheckOutAsync(checkoutId, Repository.LoodsmanClient.Database, cancellationToken);

                tree = await Repository.LoodsmanClient.ObjectInfo.GetFullTreeAsync(objectId1.ToString(), default, cancellationToken);
            }
            finally
            {
                if (!string.IsNullOrEmpty(checkoutId))
                {
                    var checkOutDbInputDto = new CheckOutInDbInputDto
                    {
                        CheckOutName = checkoutId,
                        DbName = Repository.LoodsmanClient.Database,
                    };
                    await Repository.LoodsmanClient.CheckOut.CancelCheckOut2Async(checkOutDbInputDto, CancellationToken.None);
                }
            }

            // Rows are grouped by child id, so each entry lists all parent links of one object.
            // For example, object 7 used under both 3 and 5 maps to two rows.
            var fullTreeDict = tree.GroupBy(node => node.IdChild)
                                   .ToDictionary(group => group.Key, group => group.ToList());

            var paths = new List<List<GetFullTreeOutputDto>>();
            // начинаем с дочернего объекта
            var currentNodes = fullTreeDict.GetValueOrDefault(objectId2);
            // When objectId2 never appears as a child in the tree, no path can exist and the empty
            // result is returned.
            if (currentNodes is null || !currentNodes.Any())
                return result;

            // Создаем начальнные пути на основе возможных родителей
            // Т.е. сначала нужно добавить в множество путей все варианты связей, где заданный дочерний объект является дочерним в нескольких связях с отличающимися родителями
            foreach (var node in currentNodes)
            {
                paths.Add(new() { node });
            }

            // paths grows while it is being iterated, and forked paths appended at the end are
            // extended by later passes of this same loop.
            for (var i = 0; i < paths.Count; i++)
            {
                var path = paths[i];
                // The first element is always the topmost node so far. Climbing stops at a root
                // row (IdParent 0) or when objectId1 is reached.
                var node = path.FirstOrDefault();
                // если не находим пути до дочернего объекта, или не дошли до задуманного рутового
                while (node is not null && node.IdParent != 0 && node.IdParent != objectId1)
                {
                    currentNodes = fullTreeDict[node.IdParent];
                    if (currentNodes is not null && currentNodes.Any() is true)
                    {
                        // Перебираем всех родителей этой записи
                        // Если над кем-то из родителей есть еще записи
                        for (var currentNodeFIndex = 1; currentNodeFIndex < currentNodes.Count; currentNodeFIndex++)
                        {
                            // Создаем новый путь, т.к. это другая ветвь иерархии
                            // Копируем до текущего
                            var newPath = new GetFullTreeOutputDto[path.Count];
                            // Every parent row after the first forks a copy of the current path
                            // with that row prepended, and the first row extends the current path
                            // itself. Example: for path [7→9], where 7 has rows 3→7 and 5→7, the
                            // loop yields [3→7, 7→9] plus a new path [5→7, 7→9].
                            path.CopyTo(newPath, 0);
                            var tempList = new List<GetFullTreeOutputDto>();
                            tempList.AddRange(newPath);
                            // С текущего добавляем новую запись, т.к. мы пока делаем деление только в родителях
                            // Прямо сейчас логика - создание путей от дочернего (внизу) к родительскому (верху)
                            tempList.Insert(0, currentNodes[currentNodeFIndex]);

                            paths.Add(tempList);
                        }

                        // добавляем к текущему пути первый родительский узел...(новое)
                        path.Insert(0, currentNodes[0]);
                        // И дальше работаем в цикле то относительно первого родительского пути

                        // декомпозируем только первый путь, т.к.
                        // изначальный объект,  взят из полного дерева Объекта1, т.е. нам достаточно декомпозиции 1 пути,
                        // для того что бы в отдельных потоках получить значения связей, начиная от корневого объекта - objectId1
                        // Учитывая что мы идем в иерархию родителей, в итоге мы возьмем только иерархию связей, ведущую к нашему objectId1 через родительский элемент
                        node = path.FirstOrDefault();
                    }
                }
            }

            // Удаляем пути, не соответствующие заданным требованиям, т.е. остаются пути со связью родителя от которого была изначальная связь GetFullTree
            for (int i = paths.Count - 1; i >= 0; i--)
            {
                List<GetFullTreeOutputDto> path = paths[i];
                // Paths whose top stopped at a root other than objectId1 are removed. Iterating
                // backwards keeps the remaining indexes valid after RemoveAt.
                if (path.FirstOrDefault()?.IdParent != objectId1)
                {
                    paths.RemoveAt(i);
                }
            }

            // Останавливаем дальнейшее выполнение, если нет пути от объекта к родителю, который мы искали
            if (!paths.Any())
                return result;

            // Получаем единый набор идентификаторов связей
            var linksIds = new List<int>();
            foreach (var path in paths)
            {
                linksIds.AddRange(path.Select(node => node.IdLink));
            }

            // All distinct link ids are loaded in one call. Each path then maps its nodes back to
            // loaded links by id, keeping the top-down order. A link that GetByIds skipped shows
            // up as a null entry in its path.
            var links = await Repository.ObjectsLinks.GetByIds(linksIds.Distinct(), cancellationToken);
            if (links is null)
                return result;

            // Создаем пути селектов
            foreach (var path in paths)
            {
                var linksList = new List<ITechObjectsLink>();
                foreach (var node in path)
                {
                    linksList.Add(links.FirstOrDefault(link => link.Id == node.IdLink));
                }

                result.Add(linksList);
            }

            return result;
        }

        /// <summary>
        /// True when the type with objectTypeId is named typeName or derives from the type named
        /// typeName. An unknown id or an unknown name gives false, and the name comparison is exact
        /// and case-sensitive.
        /// </summary>
        protected bool IsInstanceOf(int objectTypeId, string typeName)
        {
            var typeInstance = Repository.Model.ObjectsTypes.GetById(objectTypeId);
            if (typeInstance is null)
                return false;

            if (typeInstance.Name == typeName)
                return true;

            var type = Repository.Model.ObjectsTypes.GetByName(typeName);
            if (type is null)
                return false;

            return typeInstance.IsDerivedFrom(type);
        }

        /// <summary>
        /// This and the following explicit interface members only await the class's own methods
        /// with the same arguments.
        /// </summary>
        async Task<ITechObjectsLink> ITechObjectsLinksSource.GetById(int id, CancellationToken cancellationToken) => await GetById(id, cancellationToken);

        async Task<IReadOnlyList<ITechObjectsLink>> ITechObjectsLinksSource.GetByIds(IEnumerable<int> ids, CancellationToken cancellationToken) => await GetByIds(ids, cancellationToken);

        async Task ITechObjectsLinksSource.DeleteById(int id, CancellationToken cancellationToken) => await DeleteById(id, cancellationToken);

        async Task ITechObjectsLinksSource.DeleteByIds(List<int> ids, CancellationToken cancellationToken) => await DeleteByIds(ids, cancellationToken);

        /// <summary>
        /// The interface takes the object list first, while the public overload takes linkName
        /// first, so the arguments are reordered here.
        /// </summary>
        async Task<IReadOnlyList<ITechObjectsLink>> ITechObjectsLinksSource.Find(List<ITechObject> objects, string linkName, TechObjectsTypesLinkDirection direction, CancellationToken cancellationToken) => await Find(linkName, direction, objects, cancellationToken);

        async Task<IReadOnlyList<ITechObjectsLink>> ITechObjectsLinksSource.Find(ITechObject techObject, string linkName, string typeName, TechObjectsTypesLinkDirection direction, CancellationToken cancellationToken) => await Find(techObject, linkName, typeName, direction, cancellationToken);

        async Task<IReadOnlyList<ITechObjectsLink>> ITechObjectsLinksSource.Find(List<ITechObject> objects, IEnumerable<string> linkNames, TechObjectsTypesLinkDirection direction, CancellationToken cancellationToken) => await Find(objects, linkNames, direction, cancellationToken);

        async Task<bool> ITechObjectsLinksSource.Any(ITechObject techObject, string linkName, TechObjectsTypesLinkDirection direction, string typeName, CancellationToken cancellationToken) => await Any(techObject, linkName, direction, typeName, cancellationToken);

        async Task<bool> ITechObjectsLinksSource.Any(ITechObject techObject, string linkName, TechObjectsTypesLinkDirection direction, CancellationToken cancellationToken) => await Any(techObject, linkName, direction, cancellationToken);

        async Task<ITechObjectsLink> ITechObjectsLinksSource.CreateCopy(ITechObjectsLink copyLink, ITechObject object1, ITechObject object2, CancellationToken cancellationToken) => await CreateCopy(copyLink, object1, object2, cancellationToken);

        /// <summary>
        /// Forwards to FindObjectsPath, which resolves a path between two object ids and returns
        /// TechObjectFindPathResult entries.
        /// </summary>
        async Task<IReadOnlyList<TechObjectFindPathResult>> ITechObjectsLinksSource.FindObjectsPath(int objectId1, int objectId2, CancellationToken cancellationToken) => await FindObjectsPath(objectId1, objectId2, cancellationToken);

        async Task<IReadOnlyList<ITechObjectsLink>> ITechObjectsLinksSource.GetObjectLinks(ITechObject techObject, TechObjectsTypesLinkDirection direction, CancellationToken cancellationToken) => await GetObjectLinks(techObject, direction, cancellationToken);

        async Task<IReadOnlyList<ITechObjectsLink>> ITechObjectsLinksSource.FindLinksPath(int rootObjectId, ITechObjectsLink link, CancellationToken cancellationToken) => await FindLinksPath(rootObjectId, link, cancellationToken);

        async Task<IReadOnlyList<IReadOnlyList<ITechObjectsLink>>> ITechObjectsLinksSource.FindAllLinksPaths(int objectId1, int objectId2, CancellationToken cancellationToken) => await FindAllLinksPaths(objectId1, objectId2, cancellationToken);

        /// <summary>
        /// Forwards to GetAllRecursive with the same object and token.
        /// </summary>
        async Task<IReadOnlyList<ITechObjectsLink>> ITechObjectsLinksSource.GetAllRecursive(ITechObject techObject, CancellationToken cancellationToken) => await GetAllRecursive(techObject, cancellationToken);
    }
