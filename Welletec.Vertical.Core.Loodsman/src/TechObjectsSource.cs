/*
 * Reads, searches, creates, copies, versions and deletes technical objects through the
 * repository's LoodsmanClient calls. Server records are turned into TechObjectDto by ConvertDto
 * and wrapped in TechObject instances that share this class's repository. Searches build an XML
 * search scheme in FindObjects, then fetch properties in a second call to fill ExternalId for
 * bound types. Deletion first builds a plan of DeletionObject entries in
 * GetObjectsToDeleteRecursive, where each entry either unlinks an object from one parent or
 * deletes it whole, and then cuts links before deleting objects. Permission checks read the
 * model's type-state permissions for the current user's role ids.
 */
using Welletec.Vertical.Loodsman;
using Welletec.Vertical.Polynom;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using FileInfo = Welletec.Vertical.Loodsman.FileInfo;

namespace Welletec.Vertical.Core.Loodsman
{
    /// <summary>
    /// Источник технологических объектов.
    /// </summary>
    internal class TechObjectsSource : ITechObjectsSource
    {
        #region Поля

        /// <summary>
        /// Passed to every TechObject this class builds, and supplies the server clients, the type
        /// and state model, and the user context (roles, checkout id) that the methods here read.
        /// </summary>
        private readonly TechDataRepository _Repository;

        #endregion

        #region Конструкторы

        public TechObjectsSource(TechDataRepository repository)
        {
            _Repository = repository;
        }

        #endregion

        #region Методы

        /// <inheritdoc cref="ITechObjectsSource.GetById"/>
        public async Task<ITechObject?> GetById(int id, CancellationToken cancellationToken)
        {
            // The single id is sent as the same comma-separated id string GetByIds builds, with 0
            // as the second argument. Only the first returned record is used.
            GetPropObjects2OutputDto? objProps = (await _Repository.LoodsmanClient.ObjectInfo.GetPropObjectsAsync(id.ToString(), 0, cancellationToken)).FirstOrDefault();
            // No returned record means the object is unknown, and the method answers null rather
            // than throwing.
            if (objProps == null)
            {
                return null;
            }
            return new TechObject(ConvertDto(objProps), null, _Repository);
        }

        /// <summary>
        /// Fetches all objects in one server call and wraps each record in a TechObject without a
        /// link.
        /// </summary>
        public async Task<IReadOnlyList<ITechObject>> GetByIds(IEnumerable<int> ids, CancellationToken cancellationToken)
        {
            List<ITechObject> result = new List<ITechObject>();
            // Joins the ids into one request, e.g. ids 5, 12 and 40 become "5,12,40". Duplicates
            // are sent as given, and an empty sequence sends an empty string.
            string idsStr = string.Join(',', ids.Select(id => id.ToString()));
            ICollection<GetPropObjects2OutputDto>? objsProps =
                await _Repository.LoodsmanClient.ObjectInfo.GetPropObjectsAsync(idsStr, 0, cancellationToken);
            // A null or empty answer gives the empty list, so callers get a list and not null.
            if (objsProps == null || !objsProps.Any())
            {
                return result;
            }
            // The result follows the order of the server's answer, not the order of the requested
            // ids.
            foreach (GetPropObjects2OutputDto objProps in objsProps)
            {
                result.Add(new TechObject(ConvertDto(objProps), null, _Repository));
            }
            return result;
        }

        /// <inheritdoc cref="ITechObjectsSource.GetAllByType"/>
        public async Task<IReadOnlyList<ITechObject>> GetAllByType(ITechObjectType type, CancellationToken cancellationToken)
        {
            // Wraps the single type in an array so FindObjects builds one Type element, with an
            // empty name mask and no attribute filter.
            return (await FindObjects(new ITechObjectType[] { type }, null, null, cancellationToken))
                .Select(item => new TechObject(item, null, _Repository)).ToList();
        }

        /// <summary>
        /// Each (key, value) pair becomes an Attribute condition in the search scheme. A null or
        /// empty sequence behaves like the overload without attributes.
        /// </summary>
        public async Task<IReadOnlyList<ITechObject>> GetAllByType(ITechObjectType type, IEnumerable<(string key, string value)>? attributes, CancellationToken cancellationToken)
        {
            return (await FindObjects(new ITechObjectType[] { type }, null, attributes, cancellationToken))
                .Select(item => new TechObject(item, null, _Repository)).ToList();
        }

        /// <summary>
        /// All types go into one search, and name becomes the object name mask after XML escaping.
        /// An empty types sequence returns an empty list without calling the server.
        /// </summary>
        public async Task<IReadOnlyList<ITechObject>> GetAllByTypes(IEnumerable<ITechObjectType> types, string? name, CancellationToken cancellationToken)
        {
            return (await FindObjects(types, name, null, cancellationToken)).Select(item => new TechObject(item, null, _Repository)).ToList();
        }

        /// <inheritdoc cref="ITechObjectsSource.Create"/>
        public async Task<ITechObject?> Create(ITechObjectType type, string name, CancellationToken cancellationToken)
        {
            // Uniqueness is checked by type name and key attribute before creating, so an existing
            // match throws instead of creating a duplicate.
            if (await Exists(type, name, cancellationToken))
            {
                throw new InvalidOperationException(Resources.SimilarObjectAlreadyExistsInDatabase);
            }

            // The name becomes the key attribute of a non-project object of the type named by
            // type.Name.
            NewObjectInputDto newObject = new NewObjectInputDto()
            {
                KeyAttribute = name,
                TypeName = type.Name,
                IsProject = false
            };
            // The server returns only the new id, so the object is read back through the
            // repository's object source. A failed read throws instead of returning null.
            int id = await _Repository.LoodsmanClient.EditObject.NewObjectAsync(newObject, cancellationToken);
            return await _Repository.Objects.GetById(id, cancellationToken) ?? throw new InvalidOperationException(Resources.FailedToGetCreatedObject);
        }

        /// <inheritdoc cref="ITechObjectsSource.CreateFromPolynom"/>
        public async Task<ITechObject?> CreateFromPolynom(string location, IReadOnlyList<int> typesIds, string name, CancellationToken cancellationToken)
        {
            // Creation from a classification location cannot proceed without PolynomClient.
            if (_Repository.PolynomClient == null)
            {
                throw new InvalidOperationException(Resources.FailedToDeterminePolynomLocation);
            }

            // Resolves the classification object at location. Its Path entries (TypeId/ObjectId
            // pairs) are what the binding rules below are matched against.
            ClassificationObjectDto? polynomObject = await _Repository.PolynomClient.ClassificationObject.GetByLocationAsync(location, cancellationToken);
            if (polynomObject == null)
            {
                throw new InvalidOperationException(string.Format(Resources.NotFoundPolynomObjectByLocation, location));
            }

            // Picks the first candidate type, in typesIds order, that has a matching rule. For a
            // rule to match, its Group must resolve to an element group or catalog present in the
            // object's Path, and the object must realize the rule's concept. Type ids unknown to
            // the model are skipped.
            ITechObjectType? objectType = null;
            foreach (int typeId in typesIds)
            {
                ITechObjectType? type = _Repository.Model.ObjectsTypes.GetById(typeId);
                if (type == null)
                {
                    continue;
                }

                foreach (ITechObjectTypeBindingRule rule in type.Binding.Rules)
                {
                    // The rule's Group is tried as an element group first, and only when no group
                    // is found is it looked up as a catalog, so a location that resolves as a
                    // group is never treated as a catalog.
                    ElementGroupDto? group = await _Repository.PolynomClient.ElementGroup.GetByLocationAsync(rule.Group, cancellationToken);
                    if (group != null)
                    {
                        // The group must appear in the object's Path with the same TypeId and
                        // ObjectId. Otherwise this rule is skipped and the next rule is tried.
                        if (!polynomObject.Path.Any(item => item.TypeId == group.TypeId && item.ObjectId == group.ObjectId))
                        {
                            continue;
                        }
                    }
                    else
                    {
                        ElementCatalogDto? catalog = await _Repository.PolynomClient.ElementCatalog.GetByLocationAsync(rule.Group, cancellationToken);
                        // A location that is neither a group nor a catalog, or a catalog missing
                        // from the Path, also skips the rule.
                        if (catalog == null || !polynomObject.Path.Any(item => item.TypeId == catalog.TypeId && item.ObjectId == catalog.ObjectId))
                        {
                            continue;
                        }
                    }

                    // Asks the classification server whether the object realizes the concept code
                    // given by the rule.
                    bool isRealizes = await _Repository.PolynomClient.OwnerClient.RealizesAsync(new()
                    {
                        Owner = new() { ObjectId = polynomObject.ObjectId, TypeId = polynomObject.TypeId },
                        Concepts = new List<ConceptIdentifierDto>() { new() { AbsoluteCode = rule.Сoncept } }
                    });
                    // The inner break stops scanning rules, and the check after the rule loop
                    // stops scanning types, so the first matching (type, rule) pair decides the
                    // type.
                    if (isRealizes)
                    {
                        objectType = type;
                        break;
                    }
                }

                if (objectType != null)
                {
                    break;
                }
            }

            // No candidate type matched any rule, so the error names the classification object.
            if (objectType == null)
            {
                throw new InvalidOperationException(string.Format(Resources.TypeNotDefinedOfTypesForPolynomObject, polynomObject.Name));
            }

            // Creates the object from the classification location without links. For ManyToOne
            // bindings the caller's name is sent as ManyToOneProduct, and a null name becomes an
            // empty string.
            CreateBoObjectInputDto newBo = new CreateBoObjectInputDto()
            {
                Location = location,
                Type = objectType.Name,
                WithLinks = false
            };
            if (objectType.Binding.AssociationType == TechObjectTypeBindingAssociationType.ManyToOne)
            {
                newBo.ManyToOneProduct = name ?? string.Empty;
            }
            // Unlike Create, the object read back for the new id is returned as is, so the caller
            // can receive null.
            int id = await _Repository.LoodsmanClient.EditObject.CreateBoObjectAsync(newBo, cancellationToken);
            return await _Repository.Objects.GetById(id, cancellationToken);
        }

        /// <summary>
        /// Удаляет объекты с указанными идентификаторами.
        /// </summary>
        /// <param name="ids">Идентификаторы объектов.</param>
        /// <param name="cancellationToken">Токен отмены.</param>
        public async Task DeleteByIds(ICollection<int> ids, CancellationToken cancellationToken)
        {
            // Deletes all given ids in one server call, with no permission check and no dependency
            // walk. Server exceptions reach the caller.
            KillVersionsInputDto kill = new KillVersionsInputDto() { Ids = ids };
            await _Repository.LoodsmanClient.EditObject.KillVersionsAsync(kill, cancellationToken);
        }

        /// <inheritdoc cref="ITechObjectsSource.Delete(ITechObjectsLink, bool,CancellationToken)"/>
        public async Task<TechObjectDeleteResultDto> Delete(ITechObjectsLink link, bool recursive, CancellationToken cancellationToken)
        {
            // In the non-recursive case only the link's child (Object2) is handled, and the
            // permission check comes before any server call.
            if (!recursive)
            {
                // A missing permission returns WasDelete false with a DTO enriched with the
                // display name, instead of throwing.
                if (!CanDelete(link.Object2))
                {
                    return new TechObjectDeleteResultDto
                    {
                        Object = await PrepareObjectDto(link.Object2),
                        WasDelete = false,
                        ErrorsMessages = new List<string> { Resources.UserDontHavePermissionToDeleteObjectInCurrentState }
                    };
                }

                // Removes the child object itself, not just the link. A server exception escapes
                // from here.
                KillVersionsInputDto kill = new KillVersionsInputDto() { Ids = new List<int>() { link.Object2.Id } };
                await _Repository.LoodsmanClient.EditObject.KillVersionsAsync(kill, cancellationToken);
                return new TechObjectDeleteResultDto() { Object = link.Object2.ToDto(), WasDelete = true, ErrorsMessages = new List<string>() };
            }

            // Passes the parent's id and this link's id. If the child has several links to the
            // same parent, only this link is then planned for removal.
            return await DeleteRecursive(link.Object2, link.Object1.Id, link.Id, cancellationToken);
        }

        /// <summary>
        /// Any record in the uniqueness check means a same-named object of that type exists. A null
        /// answer yields false through the null-conditional Count.
        /// </summary>
        public async Task<bool> Exists(ITechObjectType type, string name, CancellationToken cancellationToken)
        {
            return (await _Repository.LoodsmanClient.ObjectInfo.CheckUniqueNameAsync(type.Name, name, cancellationToken))?.Count > 0;
        }

        public bool CanCreate(ITechObjectType type)
        {
            // Uses the first type-state entry for the type, whatever its state. If the model has
            // no state entry for the type, creation is denied.
            ITechObjectTypeState? typeState = _Repository.Model.ObjectsTypesStates.FirstOrDefault(item => item.ObjectType.Id == type.Id);
            if (typeState == null)
            {
                return false;
            }

            // Permissions are narrowed to the current user's role ids, and a single permission
            // with CanCreate is enough.
            List<Guid> rolesIds = _Repository.Context.UserInfo.Roles;
            IEnumerable<ITechPermissions> permissions = typeState.Permissions.GetPermissions(rolesIds);

            return permissions.Any(permission => permission.CanCreate);
        }

        /// <summary>
        /// Copies the prototype link's child under parent, after checking that the model has a
        /// Direct link between the parent's type and the child's type with the prototype's
        /// LinkType.
        /// </summary>
        public async Task<TechObjectCopyResult> CreateCopy(ITechObject parent, ITechObjectsLink prototypeLink, bool recursive, CancellationToken cancellationToken)
        {
            List<(int ObjId, string Desc)> errors = new List<(int ObjId, string Desc)>();
            ITechObject copyObj = prototypeLink.Object2;
            ITechObject? newObj = null;
            ITechObjectsLink? newLink = null;

            var linkEnumeration = _Repository.Model.ObjectsTypesLinks
                .Find(parent.Type.Id, copyObj.Type.Id, prototypeLink.ObjectsTypesLink.LinkType.Id,
                TechObjectsTypesLinkDirection.Direct);

            var prototype = linkEnumeration?.FirstOrDefault();

            // Without such a link type nothing is copied. The failure appears only in
            // Descriptions, with Object and Link left null.
            if (prototype == null)
            {
                errors.Add((copyObj.Id, Resources.ObjectsCantBeLinkedBySelectedLinkType));
            }
            else
            {
                // A recursive copy collects errors for the whole subtree into errors. A
                // non-recursive copy copies one object and re-creates the link to parent.
                if (recursive)
                {
                    (newObj, newLink) = await CopyRecursive(parent, prototypeLink, errors, cancellationToken);
                }
                else
                {
                    newObj = await CopyObject(prototypeLink.Object2, cancellationToken);
                    if (newObj == null)
                    {
                        errors.Add((copyObj.Id, Resources.FailedToExecuteCreateCopyMethod));
                    }
                    else
                    {
                        // The new link is built from the prototype link but joins parent to the
                        // new copy.
                        newLink = await _Repository.ObjectsLinks.CreateCopy(prototypeLink, parent, newObj, cancellationToken);
                    }
                }
            }

            // Each error entry is turned into a readable message concurrently, at most
            // Globals.BatchSize at a time. Entries whose object can no longer be read produce no
            // message.
            List<string> errorsDescr = new List<string>();
            List<Task> tasks = new List<Task>();

            SemaphoreSlim semaphore = new SemaphoreSlim(Globals.BatchSize, Globals.BatchSize);

            foreach ((int ObjId, string Desc) error in errors)
            {
                // A slot is taken before each task starts and released in a continuation. The
                // continuation runs whether the lookup succeeded, failed or was cancelled, so
                // later tasks are never starved.
                await semaphore.WaitAsync();

                tasks.Add(Task.Run(async () =>
                {
                    ITechObject? obj = await _Repository.Objects.GetById(error.ObjId, cancellationToken);
                    if (obj != null)
                    {
                        string displayName = await obj.ToStringAsync();
                        if (string.IsNullOrEmpty(displayName))
                        {
                            displayName = obj.Name;
                        }
                        // Tasks run concurrently, so the shared list is locked while adding. The
                        // order of messages need not follow the order of errors.
                        lock (errorsDescr)
                        {
                            errorsDescr.Add(string.Format(Resources.FailedToCreateObjectCopy, displayName, error.Desc));
                        }
                    }
                }, cancellationToken).ContinueWith(_ => semaphore.Release()));
            }
            // WhenAll waits on the release continuations, not on the lookups themselves. A lookup
            // that throws is therefore not rethrown here; its message is simply missing.
            await Task.WhenAll(tasks);

            // Object and Link are null when copying failed before they were set.
            return new TechObjectCopyResult()
            {
                Object = newObj, 
                Link = newLink, 
                Descriptions = errorsDescr
            };
        }

        /// <summary>
        /// Creates a new version of obj and, depending on the parents in links, either moves the
        /// bottom link onto it or versions the parent chain as well.
        /// </summary>
        public async Task<TechObjectCreateVersionResult> CreateVersion(ITechObject obj, IReadOnlyList<ITechObjectsLink>? links, int versionSegmentIndexToIncrease, CancellationToken cancellationToken)
        {
            // The object creates its own new version, raising the given version segment. A null
            // result is treated as failure.
            ITechObject? copy = await obj.CreateVersion(versionSegmentIndexToIncrease, cancellationToken);
            if (copy == null)
            {
                throw new InvalidOperationException(Resources.FailedToExecuteCreateVersionMethod);
            }

            TechObjectCreateVersionResult result = new TechObjectCreateVersionResult() { TargetObject = copy };
            // Without links only TargetObject is set, and Links and InitialObject stay unset.
            if (links == null || links.Count == 0)
            {
                return result;
            }

            // The code treats links as a chain from obj upward: links[0] ends at obj, and each
            // later link ends at the previous link's Object1. Working on a copy leaves the
            // caller's list unchanged.
            List<ITechObjectsLink> resultLinks = new List<ITechObjectsLink>(links);
            // Keeps only the leading run of links whose parents pass the checks in
            // FilterLinksToCreateNewParent.
            IReadOnlyList<ITechObjectsLink> linksToNewVersion = FilterLinksToCreateNewParent(resultLinks);
            // If no parent qualifies, or the first kept link does not end at obj, no parent
            // versions are made and only the bottom link is moved. For example, [A→obj, B→A]
            // becomes [A→copy, B→A].
            if (linksToNewVersion.Count == 0 || linksToNewVersion[0].Object2.Id != obj.Id)
            {
                resultLinks[0] = await MoveLinkToNewVersion(resultLinks[0], copy, cancellationToken);
                result.Links = resultLinks;
                // InitialObject is Object1 of the last link, the top of the chain as passed.
                result.InitialObject = result.Links[result.Links.Count - 1].Object1;
                return result;
            }

            // Versions each qualifying parent bottom-up, linking each new parent version to the
            // version made just before it.
            IReadOnlyList<ITechObjectsLink> createdLinks = await CreateParentVersions(
                copy, linksToNewVersion, versionSegmentIndexToIncrease, cancellationToken);
            // Overwrites the first createdLinks.Count entries. For example, with three links and
            // two qualifying parents, entries 0 and 1 are new links and entry 2 is still the
            // original.
            for (int i = 0; i < createdLinks.Count; i++)
            {
                resultLinks[i] = createdLinks[i];
            }
            // The first link above the last new parent version is moved onto that version. In the
            // example, link 2 (C→B) becomes C→B', where B' is the new version of B.
            if (createdLinks.Count < resultLinks.Count)
            {
                resultLinks[createdLinks.Count] = await MoveLinkToNewVersion(resultLinks[createdLinks.Count],
                    createdLinks[createdLinks.Count - 1].Object1, cancellationToken);
            }
            result.Links = resultLinks;
            // The top is the newest parent version when every link was versioned, and the
            // untouched upper parent otherwise.
            result.InitialObject = result.Links[result.Links.Count - 1].Object1;
            return result;
        }

        /// <summary>
        /// Удаляет объект с указанным идентификатором.
        /// </summary>
        /// <param name="objId">Идентификатор объекта.</param>
        /// <param name="recursive">Флаг рекурсивного удаления объекта.</param>
        /// <param name="cancellationToken">Токен отмены.</param>
        /// <returns>Результат удаления объекта.</returns>
        private async Task<TechObjectDeleteResultDto> Delete(int objId, bool recursive, CancellationToken cancellationToken)
        {
            // The object is read first so that its DTO can be returned, and an id that cannot be
            // read throws.
            ITechObject? obj = await _Repository.Objects.GetById(objId, cancellationToken);
            if (obj == null)
            {
                throw new InvalidOperationException(Resources.FailedToGetCreatedObject);
            }

            // Deletes the object directly, with no permission check and no dependency walk. Server
            // exceptions escape.
            if (!recursive)
            {
                KillVersionsInputDto kill = new KillVersionsInputDto() { Ids = new List<int> { objId } };
                await _Repository.LoodsmanClient.EditObject.KillVersionsAsync(kill, cancellationToken);
                return new TechObjectDeleteResultDto() { Object = obj.ToDto(), WasDelete = true, ErrorsMessages = new List<string>() };
            }

            // Plans from obj as the root, with no parent id and no link id.
            return await DeleteRecursive(obj, cancellationToken);
        }

        /// <summary>
        /// Рекурсивно удаляет объект и его связанные дочерние объекты.
        /// </summary>
        /// <param name="obj">Объект, который необходимо удалить.</param>
        /// <param name="parentId">Идентификатор родительского объекта</param>
        /// <param name="linkId">Идентификатор связи между объектом и его родителем. Значение null указывает на возможность удаления объекта без определения связи.</param>
        /// <param name="cancellationToken">Токен отмены операции.</param>
        /// <returns>Результат удаления объекта.</returns>
        private async Task<TechObjectDeleteResultDto> DeleteRecursive(ITechObject obj, int parentId, int? linkId, CancellationToken cancellationToken)
        {
            // The DTO is prepared up front so that every early return still names the object by
            // its display string.
            TechObjectDto objDto = await PrepareObjectDto(obj);
            TechObjectDeleteResultDto result = new TechObjectDeleteResultDto()
            {
                Object = objDto,
                WasDelete = false,
                ErrorsMessages = new List<string>()
            };

            // Parent and link are read again from the server. If either is missing, the result
            // carries an error message and WasDelete false rather than an exception.
            ITechObject? parent = await _Repository.Objects.GetById(parentId, cancellationToken);
            if (parent == null)
            {
                result.ErrorsMessages.Add(Resources.NotFoundParentObjectById);
                return result;
            }

            // The parent's Direct links are searched for one whose child is obj.
            ITechObjectsLink? link = (await parent.Links.GetAllByDirection(TechObjectsTypesLinkDirection.Direct, cancellationToken))?
                .FirstOrDefault(item => item.Object2.Id == obj.Id);
            if (link == null)
            {
                result.ErrorsMessages.Add(Resources.NotFoundLinkBetweenObjectAndParentObject);
                return result;
            }

            // The link found above serves only as a presence check, and planning uses linkId
            // exactly as the caller gave it.
            return await ProcessDeletion(obj, parentId, linkId, result, cancellationToken);
        }

        /// <summary>
        /// Рекурсивно удаляет объект и его связанные дочерние объекты.
        /// </summary>
        /// <param name="obj">Объект, который необходимо удалить.</param>
        /// <param name="cancellationToken">Токен отмены операции.</param>
        /// <returns>Результат удаления объекта.</returns>
        private async Task<TechObjectDeleteResultDto> DeleteRecursive(ITechObject obj, CancellationToken cancellationToken)
        {
            TechObjectDto objDto = await PrepareObjectDto(obj);
            TechObjectDeleteResultDto result = new TechObjectDeleteResultDto()
            {
                Object = objDto,
                WasDelete = false,
                ErrorsMessages = new List<string>()
            };

            // With parentId null, no reverse link matches the parent and any reverse link counts
            // as another parent. An object that still has a parent therefore yields an empty plan
            // and the NoObjectsAvailableToDelete message. Only an object with no parents that
            // passes the other checks is deleted along with its subtree.
            return await ProcessDeletion(obj, null, null, result, cancellationToken);
        }

        /// <summary>
        /// Обрабатывает процесс удаления объекта и его дочерних объектов.
        /// </summary>
        /// <param name="obj">Объект, который необходимо удалить.</param>
        /// <param name="parentId">Идентификатор родительского объекта</param>
        /// <param name="linkId">Идентификатор связи между объектом и его родителем.</param>
        /// <param name="result">Результат удаления объекта, который заполняется по мере обработки.</param>
        /// <param name="cancellationToken">Токен отмены операции.</param>
        /// <returns>Результат удаления объекта.</returns>
        private async Task<TechObjectDeleteResultDto> ProcessDeletion(ITechObject obj, int? parentId, int? linkId,
            TechObjectDeleteResultDto result, CancellationToken cancellationToken)
        {
            // The whole plan is built first, starting from an empty list, and nothing changes on
            // the server until it is complete.
            List<DeletionObject> objects = await GetObjectsToDeleteRecursive(obj, parentId, linkId, [], cancellationToken);
            if (objects.Count == 0)
            {
                result.ErrorsMessages.Add(Resources.NoObjectsAvailableToDelete);
                return result;
            }

            bool wasDelete = false;

            // Unlink entries are processed one at a time and each failure is recorded, so one
            // failing link does not stop the others. An entry without a Link sends id -1.
            foreach (DeletionObject link in objects.Where(link => link.DelLink))
            {
                try
                {
                    await _Repository.ObjectsLinks.DeleteById(link.Link?.Id ?? -1, cancellationToken);
                    // WasDelete becomes true if any single step succeeds, even when other steps
                    // failed.
                    wasDelete = true;
                }
                catch (LoodsmanClientException ex)
                {
                    result.ErrorsMessages.Add(ex.Response);
                }
            }

            // All whole-object deletions go in one batch after the unlinking. A failure records
            // one server message for the whole batch.
            List<int> objsToDelete = objects.Where(ver => ver.Object != null && !ver.DelLink).Select(ver => ver.Object.Id).ToList();
            if (objsToDelete.Count > 0)
            {
                try
                {
                    await _Repository.Objects.DeleteByIds(objsToDelete, cancellationToken);
                    wasDelete = true;
                }
                catch (LoodsmanClientException ex)
                {
                    result.ErrorsMessages.Add(ex.Response);
                }
            }

            result.WasDelete = wasDelete;
            return result;
        }

        /// <summary>
        /// Удаляет объект с указанным идентификатором.
        /// </summary>
        /// <param name="links">Связи объекта.</param>
        /// <param name="recursive">Рекурсивно удаляет объект.</param>
        /// <param name="cancellationToken">Токен отмены.</param>
        /// <returns>Результат удаления объекта.</returns>
        private async Task<IReadOnlyCollection<TechObjectDeleteResultDto>> Delete(IReadOnlyCollection<ITechObjectsLink> links, bool recursive, CancellationToken cancellationToken)
        {
            // Each link's child (Object2) is the object to delete.
            List<ITechObject> objectsList = links.Select(item => item.Object2).ToList();

            if (!recursive)
            {
                // The non-recursive batch is all-or-nothing. If any object lacks delete
                // permission, nothing is deleted and every link gets a result, with an error only
                // on the objects that lack permission.
                HashSet<int> canDeleteObjectIds = links.Where(item => CanDelete(item.Object2))
                    .Select(item => item.Object2.Id).ToHashSet();

                // An empty links collection also takes this branch and returns an empty list.
                if (!canDeleteObjectIds.Any() || links.Any(item => !canDeleteObjectIds.Contains(item.Object2.Id)))
                {
                    return links.Select(item => 
                    {
                        List<string> errors = canDeleteObjectIds.Contains(item.Object2.Id)
                            ? new List<string>()
                            : new List<string> { Resources.UserDontHavePermissionToDeleteObjectInCurrentState };
                        return ConvertToDto(item.Object2, errors, false);
                    }).ToList();
                }

                List<int> objectIds = objectsList.Select(item => item.Id).ToList();
                try
                {
                    // One server call for all ids. On failure every object is reported with the
                    // same server response and WasDelete false.
                    await _Repository.Objects.DeleteByIds(objectIds, cancellationToken);
                }
                catch (LoodsmanClientException exp)
                {
                    return objectsList.Select(item => ConvertToDto(item, new() { exp.Response }, false)).ToList();
                }

                return objectsList.Select(item => new TechObjectDeleteResultDto { Object = item.ToDto(), WasDelete = true }).ToList();
            }

            // In the recursive case each link is planned separately. If any plan is empty, nothing
            // is deleted and only the objects with empty plans get the NoObjectsAvailableToDelete
            // message.
            var objectsForDelete = await GetObjectsForDelete(links, cancellationToken);
            HashSet<int> noDeletableObjectIds = objectsForDelete.Where(item => !item.Value.Any()).Select(item => item.Key).ToHashSet();
            if (noDeletableObjectIds.Any())
            {
                return links.Select(item =>
                {
                    ITechObject linkObj = item.Object2;
                    List<string> errors = noDeletableObjectIds.Contains(linkObj.Id)
                        ? new List<string> { Resources.NoObjectsAvailableToDelete }
                        : new List<string>();
                    return ConvertToDto(linkObj, errors, false);
                }).ToList();
            }
            // The plans are merged into one list, so an object reachable through several links can
            // appear more than once.
            List<DeletionObject> deletableObjects = objectsForDelete.SelectMany(item => item.Value).ToList();
            List<TechObjectDeleteResultDto> result = [];
            // Links are cut in one batch before the objects are deleted in another.
            result.AddRange(await CutObjects(deletableObjects, cancellationToken));
            result.AddRange(await DeleteObjects(deletableObjects, cancellationToken));
            // Only results for the links' own children are kept, and descendants that were
            // unlinked or deleted are left out of the answer.
            result = result.Where(item => links.Any(link => link.Object2.Id == item.Object.Id)).ToList();
            return result;
        }

        /// <summary>
        /// Получает список объектов, доступных для удаления.
        /// </summary>
        /// <param name="links">Связи объекта.</param>
        /// <param name="cancellationToken">Токен отмены.</param>
        /// <returns>Словарь, ключом которого выступает идентификатор объекта, а значением — список объектов, доступных для удаления.</returns>
        private async Task<IReadOnlyCollection<KeyValuePair<int, List<DeletionObject>>>> GetObjectsForDelete(IReadOnlyCollection<ITechObjectsLink> links, CancellationToken cancellationToken)
        {
            // A ConcurrentBag holds the plans because they are built concurrently, so the returned
            // order need not follow the order of links.
            ConcurrentBag<KeyValuePair<int, List<DeletionObject>>> objectsWithChildList = [];
            // At most Globals.BatchSize plans are built at once. Waiting honours
            // cancellationToken, and finally frees the slot even if planning throws, in which case
            // WhenAll rethrows.
            var semaphore = new SemaphoreSlim(Globals.BatchSize);
            await Task.WhenAll(links.Select(async link => {
                await semaphore.WaitAsync(cancellationToken);
                try {
                    List<DeletionObject> deletableObjects = await GetObjectsToDeleteRecursive(link.Object2,
                        link.Object1.Id, link.Id, [], cancellationToken);
                    objectsWithChildList.Add(new(link.Object2.Id, deletableObjects));
                }
                finally {
                    semaphore.Release();
                }
            }).ToList());
            return objectsWithChildList.ToList();
        }

        /// <summary>
        /// Асинхронно вырезает указанные объекты, для которых необходимо удалить связи.
        /// </summary>
        /// <param name="deletableObjects">Список объектов, доступных для удаления.</param>
        /// <param name="cancellationToken">Токен отмены.</param>
        /// <returns>Результат удаления объектов, для которых были удалены связи.</returns>
        private async Task<IReadOnlyCollection<TechObjectDeleteResultDto>> CutObjects(List<DeletionObject> deletableObjects, CancellationToken cancellationToken)
        {
            List<TechObjectDeleteResultDto> result = [];
            // Both lists use the same filter over the same list, so objectsForCut[i] belongs to
            // linksToDelete[i].
            List<ITechObject> objectsForCut = deletableObjects.Where(link => link.DelLink).Select(item => item.Object).ToList();
            // A cut-only entry without a planned Link sends link id 0.
            List<int> linksToDelete = deletableObjects.Where(link => link.DelLink).Select(item => item.Link?.Id ?? 0).ToList();
            if (linksToDelete.Count > 0)
            {
                try
                {
                    // All links are removed in one call. A failure marks every cut object as not
                    // deleted with the same server message, replacing any results built so far.
                    await _Repository.ObjectsLinks.DeleteByIds(linksToDelete, cancellationToken);
                    result.AddRange(objectsForCut.Select(item => new TechObjectDeleteResultDto { Object = item.ToDto(), WasDelete = true }));
                }
                catch (LoodsmanClientException exp)
                {
                    result = objectsForCut.Select(obj => ConvertToDto(obj, new() { exp.Response }, false)).ToList();
                }
            }
            return result;
        }

        /// <summary>
        /// Асинхронно удаляет указанные объекты.
        /// </summary>
        /// <param name="deletableObjects">Список объектов, доступных для удаления.</param>
        /// <param name="cancellationToken">Токен отмены.</param>
        /// <returns>Результат удаления объектов.</returns>
        private async Task<IReadOnlyCollection<TechObjectDeleteResultDto>> DeleteObjects(List<DeletionObject> deletableObjects, CancellationToken cancellationToken)
        {
            List<TechObjectDeleteResultDto> result = [];
            // Entries with DelLink false are whole-object deletions. Their ids go in one call,
            // with the same all-or-nothing reporting as CutObjects.
            List<ITechObject> objectsToDelete = deletableObjects.Where(link => !link.DelLink).Select(item => item.Object).ToList();
            List<int> idsToDelete = objectsToDelete.Select(ver => ver.Id).ToList();
            if (idsToDelete.Count > 0)
            {
                try
                {
                    await _Repository.Objects.DeleteByIds(idsToDelete, cancellationToken);
                    result.AddRange(objectsToDelete.Select(item => new TechObjectDeleteResultDto { Object = item.ToDto(), WasDelete = true }));
                }
                catch (LoodsmanClientException exp)
                {
                    result = objectsToDelete.Select(obj => ConvertToDto(obj, new() { exp.Response }, false)).ToList();
                }
            }
            return result;
        }

        /// <summary>
        /// Рекурсивно получает список объектов, доступных для удаления.
        /// </summary>
        /// <param name="obj">Объект, который необходимо удалить.</param>
        /// <param name="parentId">Идентификатор родительского объекта</param>
        /// <param name="linkId">Идентификатор связи между объектом и его родителем.</param>
        /// <param name="objects">Список объектов, доступных для удаления.</param>
        /// <param name="cancellationToken">Токен отмены.</param>
        /// <returns>Список объектов, доступных для удаления.</returns>
        private async Task<List<DeletionObject>> GetObjectsToDeleteRecursive(ITechObject obj, int? parentId, int? linkId, List<DeletionObject> objects, CancellationToken cancellationToken)
        {
            // A null object ends this branch without changing the plan.
            if (obj == null)
            {
                return objects;
            }

            // Reverse links lead to parents, with Object1 as the parent, and a null answer counts
            // as no parents.
            var links = (await obj.Links.GetAllByDirection(TechObjectsTypesLinkDirection.Reverse, cancellationToken))?.ToList()
                       ?? new List<ITechObjectsLink>();
            // Links from the parent this walk came from, while any other parent sets
            // haveOtherParentBindings.
            List<ITechObjectsLink> targetLinksByParent = links.Where(item => item.Object1.Id == parentId).ToList() ?? new List<ITechObjectsLink>();
            bool haveOtherParentBindings = links != null && links.Any(item => item.Object1.Id != parentId);
            // Several links to the same parent are narrowed to the one named by linkId, and the
            // object is then only unlinked. Children reached during recursion have linkId null, so
            // they keep every link to their parent.
            bool haveSeveralLinksToParent = linkId != null && targetLinksByParent.Count > 1;
            if (haveSeveralLinksToParent)
            {
                targetLinksByParent = targetLinksByParent.Where(item => item.Id == linkId).ToList();
            }

            // The object is only unlinked, and its descendants left alone, when it has several
            // links to this parent, is read-only, is external, has another parent, or the user may
            // not delete it. For example, a child also used under another parent gets one DelLink
            // entry, for its link to this parent.
            if (haveSeveralLinksToParent || obj.IsReadOnly || IsExternal(obj) || haveOtherParentBindings || !CanDelete(obj))
            {
                // Links flagged as external are never cut. If no link remains, the object simply
                // does not appear in the plan.
                IEnumerable<DeletionObject> objWithLinks = targetLinksByParent.Where(item => !item.IsExternal)
                    .Select(item => new DeletionObject { Object = obj, DelLink = true, Link = item });

                if (objWithLinks.Any())
                { 
                    objects.AddRange(objWithLinks);
                }
            }
            else
            {
                // Otherwise the object is deleted whole, and each direct child is planned with
                // this object as parent and no link id. The same list instance is passed down and
                // returned.
                objects.Add(new() { Object = obj, DelLink = false });
                var childObjList = (await obj.Links.GetAllByDirection(TechObjectsTypesLinkDirection.Direct, cancellationToken))?
                    //   Часто ссылки с одного объекта на другой, дистинкт поиска очистит список от дубликатов объектов
                    .Select(item => item.Object2).Distinct().ToList() ?? [];
                foreach (ITechObject item in childObjList)
                {
                    objects = await GetObjectsToDeleteRecursive(item, obj.Id, null, objects, cancellationToken);
                }
            }
            return objects;
        }

        /// <summary>
        /// Получает информацию о контексте создания объектов.
        /// </summary>
        /// <param name="objectsIds">Идентификаторы объектов.</param>
        /// <param name="cancellationToken">Токен отмены.</param>
        /// <returns>Результаты информации о контексте создания объектов.</returns>
        private async Task<IReadOnlyCollection<TechObjectCreationActionInfoResult>> GetObjectsCreationActionInfo(IReadOnlyList<int> objectsIds, CancellationToken cancellationToken)
        {
            // Null or empty ids return an empty list without a server call.
            List<TechObjectCreationActionInfoResult> result = new List<TechObjectCreationActionInfoResult>();
            if (objectsIds == null || objectsIds.Count == 0)
            {
                return result;
            }

            // All ids go in one request. Null author names become empty strings, and IdVersion is
            // kept so that callers can match results to ids.
            var input = new GetInfoAboutOwnerInputDto { IdsVersion = [.. objectsIds] };
            var infoAboutOwner = await _Repository.LoodsmanClient.ObjectInfo.GetInfoAboutOwnerAsync(input, cancellationToken);

            // The pattern `is not { Count: not 0 }` holds for a null or an empty answer, so both
            // give the empty list.
            return infoAboutOwner is not { Count: not 0 } ? result : [.. infoAboutOwner.Select(item => new TechObjectCreationActionInfoResult
            {
                CreationAction = new TechAction(new TechActionDto
                {
                    AuthorFullName = item.FullName ?? string.Empty,
                    AuthorName = item.Name ?? string.Empty,
                    Date = item.Created
                }),
                IdVersion = item.IdVersion
            })];
        }

        /// <summary>
        /// Преобразует объект в его Dto представление.
        /// </summary>
        /// <param name="obj">Объект, который необходимо преобразовать.</param>
        /// <param name="errors">Список с описанием ошибки.</param>
        /// <param name="wasDelete">Был ли объект удален.</param>
        /// <returns>Описание результата удаления объекта.</returns>
        private TechObjectDeleteResultDto ConvertToDto(ITechObject obj, List<string> errors, bool wasDelete)
        {
            return new()
            {
                Object = obj.ToDto(),
                ErrorsMessages = errors,
                WasDelete = wasDelete
            };
        }

        /// <summary>
        /// Проверяет, может ли пользователь удалить объект с указанным идентификатором.
        /// </summary>
        /// <param name="obj">Объект, который необходимо проверить.</param>
        /// <returns><see langword="true"/>, если пользователь имеет право удалять объект; иначе, <see langword="false"/>.
        /// </returns>
        private bool CanDelete(ITechObject obj)
        {
            // Finds the first type-state entry matching the object's type and current state that
            // also holds a permission keyed by one of the user's roles. If there is none, the user
            // has no right to delete.
            ITechObjectTypeStateEnumeration objects = _Repository.Model.ObjectsTypesStates;
            List<Guid> rolesIds = _Repository.Context.UserInfo.Roles;
            IEnumerable<ITechPermissions>? permissions = objects.FirstOrDefault(typeState =>
                    typeState.ObjectType.Id == obj.Type.Id
                    && typeState.StateType.Id == obj.State.Id
                    && typeState.Permissions.Any(permission => rolesIds.Contains(permission.Key)))?
                .Permissions.GetPermissions(rolesIds);

            if (permissions == null)
            {
                return false;
            }

            // A single permission of the user with CanRemove is enough.
            return permissions.Any(permission => permission.CanRemove);
        }

        #endregion
   
        #region Вспомогательные методы

        /// <summary>
        /// Асинхронно подготавливает описание объекта.
        /// </summary>
        /// <param name="obj">Объект.</param>
        /// <returns>Описание объекта.</returns>
        private static async Task<TechObjectDto> PrepareObjectDto(ITechObject obj)
        {
            // DisplayName defaults to the plain name and is replaced by the object's string form
            // only when that string is non-empty.
            TechObjectDto objDto = obj.ToDto();
            objDto.DisplayName = objDto.Name;
            string? objString = await obj.ToStringAsync();
            if (!string.IsNullOrEmpty(objString))
            {
                objDto.DisplayName = objString;
            }
            return objDto;
        }

        /// <summary>
        /// Проверяет является ли объект - внешним.
        /// </summary>
        /// <param name="techObject">Объект.</param>
        /// <returns>Является ли объект - внешним.</returns>
        private static bool IsExternal(ITechObject techObject)
        {
            // External means bound to an object or a classification entry, with a OneToMany
            // association and a non-empty ExternalId. In this class such objects are linked rather
            // than copied, and unlinked rather than deleted.
            return (techObject.Type.Binding.Type == TechObjectTypeBindingType.Object ||
                techObject.Type.Binding.Type == TechObjectTypeBindingType.Polynom) &&
                   techObject.Type.Binding.AssociationType == TechObjectTypeBindingAssociationType.OneToMany &&
                   !string.IsNullOrEmpty(techObject.ExternalId);
        }

        /// <summary>
        /// Возвращает список связей с объектами, для которых можно создать новые версии.
        /// </summary>
        /// <param name="links">Список связей.</param>
        /// <returns>Список связей объектов, для которых можно создать новые версии.</returns>
        private IReadOnlyList<ITechObjectsLink> FilterLinksToCreateNewParent(IReadOnlyList<ITechObjectsLink> links)
        {
            // Walks the links in order and stops at the first parent that fails a check, so only a
            // leading run is returned. For example, if the second parent is locked elsewhere, only
            // the first link is kept, even when the third would pass.
            List<ITechObjectsLink> filteredLinks = new List<ITechObjectsLink>(links.Count);
            foreach (ITechObjectsLink link in links)
            {
                ITechObject parent = link.Object1;
                // A parent only continues the walk when its access level is at most ReadOnly, and
                // a higher level stops it.
                if (parent.AccessLevel > TechObjectAccessLevel.ReadOnly)
                {
                    break;
                }
                // A parent locked under another checkout stops the walk, while an unlocked parent
                // (0) or one locked in the current checkout continues it.
                if (parent.CheckoutId != _Repository.Context.CheckoutId && parent.CheckoutId != 0)
                {
                    break;
                }
                // The user must be allowed to create objects of the parent's type, since a new
                // version of that parent will be created.
                if (!CanCreate(parent.Type))
                {
                    break;
                }
                filteredLinks.Add(link);
            }
            return filteredLinks;
        }

        /// <summary>
        /// Асинхронно перемещает связь в новую версию.
        /// </summary>
        /// <param name="oldLink">Связь, которая была изменена.</param>
        /// <param name="newObject">Новая версия объекта.</param>
        /// <param name="cancellationToken">Токен отмены.</param>
        /// <returns>Связь.</returns>
        /// <exception cref="ArgumentNullException">Если не удалось получить связь.</exception>
        /// <exception cref="InvalidOperationException">Если возникла ошибка во время исполнения метода.</exception>
        private async Task<ITechObjectsLink> MoveLinkToNewVersion(ITechObjectsLink oldLink, ITechObject newObject, CancellationToken cancellationToken)
        {
            try
            {
                // The server moves the link onto the given version and returns the resulting link
                // id, which is then read back as a full link.
                var moveLinkDto = new MoveLinkToVersionDto { LinkId = oldLink.Id, VersionId = newObject.Id };
                int linkId = await _Repository.LoodsmanClient.EditObject.MoveLinkToVersionAsync(moveLinkDto, cancellationToken);
                ITechObjectsLink link = await _Repository.ObjectsLinks.GetById(linkId, cancellationToken) ??
                                        throw new ArgumentNullException(Resources.FailedToExecuteCreateVersionMethod);
                return link;
            }
            catch (LoodsmanClientException ex)
            {
                // A server error becomes an InvalidOperationException carrying the "title" string
                // from the JSON response, or the raw response when title is JSON null.
                JsonElement rootElem = JsonDocument.Parse(ex.Response).RootElement;
                rootElem = rootElem.GetProperty("title");
                throw new InvalidOperationException(rootElem.GetString() ?? ex.Response);
            }
            catch (Exception ex)
            {
                // Any other failure, including a link that cannot be read back, is rewrapped as
                // InvalidOperationException with only its message kept.
                throw new InvalidOperationException(ex.Message);
            }
        }

        /// <summary>
        /// Создает новые версии объектов с учетом их родительских объектов и связанных данных.
        /// </summary>
        /// <param name="currentChildObject">Дочерний объект.</param>
        /// <param name="links">Список объектов, отображающих родительско-дочерние связи.</param>
        /// <param name="versionSegmentIndexToIncrease">Индекс сегмента версии.</param>
        /// <param name="cancellationToken">Токен отмены.</param>
        /// <returns>Результат создания новых версий.</returns>
        /// <exception cref="InvalidOperationException">Если возникла ошибка во время исполнения метода.</exception>
        private async Task<IReadOnlyList<ITechObjectsLink>> CreateParentVersions(ITechObject currentChildObject, IReadOnlyList<ITechObjectsLink> links,
            int versionSegmentIndexToIncrease, CancellationToken cancellationToken)
        {
            // childObject starts as the new version of the original object and becomes each new
            // parent version in turn, so each new parent links to the version made just before it.
            ITechObject childObject = currentChildObject;
            List<ITechObjectsLink> result = new List<ITechObjectsLink>(links.Count);
            foreach (ITechObjectsLink link in links)
            {
                ITechObject parent = link.Object1;
                // The parent is cast to TechObject to create its version. A null result aborts the
                // rest of the chain with the parent's display name.
                ITechObject? newParentObject = await ((TechObject)parent).CreateVersion(versionSegmentIndexToIncrease, cancellationToken);
                if (newParentObject == null)
                {
                    throw new InvalidOperationException(string.Format(Resources.CantCreateParentObjectversion, parent.DisplayName, Resources.FailedToExecuteCreateVersionMethod));
                }

                // Links the new parent version to the current new child version and copies
                // selected attributes from the original link.
                result.Add(await CreateLinkCopyOnVersionCreation(link, newParentObject, childObject, cancellationToken));

                // Links from the new parent version to the original child (link.Object2) that
                // share the original link's objects-type link are removed, so the new parent keeps
                // only the link to the new child.
                IReadOnlyList<ITechObjectsLink> linkToChildObject = await _Repository.ObjectsLinks.GetObjectsLinks(
                    newParentObject, link.Object2, TechObjectsTypesLinkDirection.Direct, cancellationToken);
                if (linkToChildObject.Any())
                {
                    List<ITechObjectsLink> linkToChildObjectsList = linkToChildObject
                        .Where(item => item.ObjectsTypesLink.Id == link.ObjectsTypesLink.Id)
                        .ToList();
                    if (linkToChildObjectsList.Any())
                    {
                        await _Repository.ObjectsLinks.DeleteByIds(linkToChildObjectsList
                            .Select(item => item.Id).ToList(), cancellationToken);
                    }
                }
                childObject = newParentObject;
            }
            return result;
        }

        /// <summary>
        /// Асинхронно создает копию связи с учетом указанных объектов после создания версии.
        /// </summary>
        /// <param name="copyLink">Копируемая связь.</param>
        /// <param name="object1">Родительский объект.</param>
        /// <param name="object2">Дочерний объект.</param>
        /// <param name="cancellationToken">Токен отмены.</param>
        /// <returns>Связь.</returns>
        /// <exception cref="ArgumentNullException">Возникает если при создании ссылки объект <paramref name="object1"/> или
        /// <paramref name="object2"/> равен <see langword="null"/>.</exception>
        private async Task<ITechObjectsLink> CreateLinkCopyOnVersionCreation(ITechObjectsLink copyLink, ITechObject object1, ITechObject object2, CancellationToken cancellationToken)
        {
            // The new link reuses the copied link's LinkType.
            ITechObjectsLink newLink = await object1.Links.Create(object2, copyLink.ObjectsTypesLink.LinkType, cancellationToken);

            //   Копируем все атрибуты перед созданием новой версии, кроме заглушек
            IReadOnlyList<ITechObjectsLinkAttribute> linksRaw = await copyLink.Attributes.GetAll(cancellationToken);
            var attributes = linksRaw.Where(item => item.Id != -1).ToList();
            if (attributes?.Count == 0) return newLink;

            //   Копируются только атрибуты связи, имеющие метку копирования при создании версии: OnCreateVersion = 1
            var attrTyped = await _Repository.LoodsmanClient.MetadataCustom.GetTypesLinkAttributesByIdsAsync(object1.Type.ExternalId,
                object2.Type.ExternalId, copyLink.ObjectsTypesLink.LinkType.ExternalId, cancellationToken);

            // A null metadata answer keeps all attributes. Otherwise only attributes whose
            // attribute type ExternalId is among the flagged ids stay, so an empty flagged list
            // drops them all.
            List<int>? copyAttrs = attrTyped?.Where(item => item.OnCreateVersion == 1).Select(item => item.Id).ToList();
            if (copyAttrs != null)
            {
                attributes = attributes?.Where(item => copyAttrs.Contains(item.ObjectsTypesLinkAttribute.AttributeType.ExternalId)).ToList();
            }

            // Values are copied only when some attributes remain.
            if (attributes?.Count > 0)
            {
                await newLink.CopyAttributesValues(attributes, cancellationToken);
            }
            return newLink;
        }

        /// <summary>
        /// Находит объекты, соответствующие заданным типам, имени и атрибутам.
        /// </summary>
        /// <param name="types">Типы объекта.</param>
        /// <param name="name">Имя объекта поиска.</param>
        /// <param name="attributes">Атрибуты объекта поиска.</param>
        /// <param name="cancellationToken">Токен отмены.</param>
        /// <returns>Список соответствующих критериям объектов.</returns>
        private async Task<ICollection<TechObjectDto>> FindObjects(IEnumerable<ITechObjectType> types, string? name, IEnumerable<(string key, string value)>? attributes, CancellationToken cancellationToken)
        {
            // The search request is an XML scheme made of the type list, optional attribute
            // conditions and a name mask.
            LoodsmanClient loodsmanClient = _Repository.LoodsmanClient;
            StringBuilder typesRequest = new StringBuilder();
            foreach (string typeName in types.Select(item => item.Name))
            {
                typesRequest.AppendLine($"<Type name=\"{typeName}\"/>");
            }
            // No types means no search at all.
            if (typesRequest.Length == 0)
            {
                return new List<TechObjectDto>();
            }

            StringBuilder attributesRequest = new StringBuilder();
            if (attributes?.Any() == true)
            {
                foreach ((string key, string value) in attributes)
                {
                    // Keys and values are XML-escaped before being placed inside attribute values.
                    string? escapedKey = SecurityElement.Escape(key);
                    string? escapedValue = SecurityElement.Escape(value);
                    attributesRequest.AppendLine($"<Attribute AttrName=\"{escapedKey}\" AttrValue=\"{escapedKey}  = '{escapedValue}'\"/>");
                }
            }

            // The name is escaped by hand, with ampersand first so that entities produced by later
            // replacements are not escaped again. For example, A&B<1> becomes A&amp;B&lt;1&gt;. A
            // null name leaves the mask empty.
            if (name != null)
            {
                name = name
                          .Replace("&", "&amp;")
                          .Replace("<", "&lt;")
                          .Replace(">", "&gt;")
                          .Replace("\"", "&quot;")
                          .Replace("'", "&apos;");
            }
            FindObjectsInContext2InputDto findObjectsInputDto = new FindObjectsInContext2InputDto();
            findObjectsInputDto.Context = string.Empty;
            // The built Type and Attribute lines are embedded verbatim inside TypeList and
            // AttrList.
            findObjectsInputDto.SchemeSearch = $@"<FIND findLastVersion=""0"">
                               <FilterStep id=""1"" stepname=""Фильтр1"">
                                <TypeList>
                                 {typesRequest}
                                </TypeList>
                                <AttrList>
                                 {attributesRequest}
                                </AttrList>
                                <ObjName mask=""{name}""/>
                               <ResultStep id=""2"" stepname=""Результат1"" AllResult=""union""/>
                             </FilterStep></FIND>";
            ICollection<FindObjectsInContext2OutputDto>? objList = await loodsmanClient.ObjectSearch.FindObjectsInContext2Async(findObjectsInputDto, cancellationToken);
            if (objList == null || objList.Count == 0)
            {
                return new List<TechObjectDto>();
            }

            // The search records are converted without ExternalId. Properties for all found ids
            // are therefore fetched in one extra call, and ExternalId is filled only for objects
            // of Object- or Polynom-bound types that appear in that answer.
            List<TechObjectDto> dtos = objList.Select(ConvertDto).ToList();
            ICollection<GetPropObjects2OutputDto>? props = await _Repository.LoodsmanClient.ObjectInfo.GetPropObjectsAsync(string.Join(',', dtos.Select(item => item.Id)), 0, cancellationToken);
            foreach (TechObjectDto obj in dtos)
            {
                ITechObjectType? objectType = _Repository.Model.ObjectsTypes.GetById(obj.TypeId);
                if (objectType?.Binding.Type == TechObjectTypeBindingType.Object || objectType?.Binding.Type == TechObjectTypeBindingType.Polynom)
                {
                    GetPropObjects2OutputDto? attr = props?.FirstOrDefault(item => item.IdVersion == obj.Id);
                    if (attr != null)
                    {
                        obj.ExternalId = attr.Location;
                    }
                }
            }
            return dtos;
        }

        /// <summary>
        /// Преобразует свойства объекта, полученные после получения информации об объекте в объект уровня дата модели.
        /// </summary>
        /// <param name="from">Свойства объекта.</param>
        /// <returns>Объект.</returns>
        private TechObjectDto ConvertDto(GetPropObjects2OutputDto from)
        {
            // FamilyId comes from the main id and ExternalId from the location. Type and state are
            // mapped from server ids to model ids, with 0 when the model has no match.
            TechObjectDto result = new TechObjectDto()
            {
                Id = from.IdVersion,
                DisplayName = from.Product,
                Name = from.Product,
                AccessLevel = from.AccessLevel,
                CheckoutId = from.IdLock,
                Version = from.Version,
                IsReadOnly = GetIsReadOnly(from.IdLock, from.AccessLevel),
                FamilyId = from.MainId,
                ExternalId = from.Location
            };
            ITechObjectType? objType = _Repository.Model.ObjectsTypes.GetByExternalId(from.IdType);
            ITechStateType? state = _Repository.Model.StatesTypes.FirstOrDefault(item => item.ExternalId == from.IdState);
            result.TypeId = objType?.Id ?? 0;
            result.StateId = state?.Id ?? 0;
            return result;
        }

        /// <summary>
        /// Преобразует свойства объекта, полученные после поиска объекта в объект уровня дата модели.
        /// </summary>
        /// <param name="from">Свойства объекта.</param>
        /// <returns>Объект.</returns>
        private TechObjectDto ConvertDto(FindObjectsInContext2OutputDto from)
        {
            // Same type and state mapping as the other overload. ExternalId is filled later by
            // FindObjects for bound types, and FamilyId stays unset.
            ITechObjectType? objType = _Repository.Model.ObjectsTypes.GetByExternalId(from.IdType);
            ITechStateType? state = _Repository.Model.StatesTypes.FirstOrDefault(item => item.ExternalId == from.IdState);
            return new TechObjectDto() { Id = from.IdVersion, DisplayName = from.Product, Name = from.Product, TypeId = objType?.Id ?? 0, StateId = state?.Id ?? 0, AccessLevel = from.AccessLevel, CheckoutId = from.IdLock, Version = from.Version, IsReadOnly = GetIsReadOnly(from.IdLock, from.AccessLevel) };
        }

        /// <summary>
        /// Возвращает флаг доступа к редактированию объекта.
        /// </summary>
        private bool GetIsReadOnly(int checkoutId, int accessLevel)
        {
            // An object is editable only when the session has a checkout (non-zero id), the object
            // is unlocked or locked in that same checkout, and its access level is at least
            // ReadWrite. For example, session checkout 7 with object lock 9 gives read-only, while
            // lock 0 with ReadWrite access gives editable.
            if (_Repository.Context.CheckoutId == 0)
            {
                return true;
            }
            if (checkoutId > 0 && _Repository.Context.CheckoutId != checkoutId)
            {
                return true;
            }
            if (accessLevel < (int)TechObjectAccessLevel.ReadWrite)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Асинхронно копирует объект.
        /// </summary>
        /// <param name="source">Источник.</param>
        /// <param name="cancellationToken">Токен отмены.</param>
        /// <returns>Объект.</returns>
        private async Task<ITechObject?> CopyObject(ITechObject source, CancellationToken cancellationToken)
        {
            // Type metadata is requested with argument 3, and each item is cast to the mode-3 DTO
            // to find the default state name. Without a default, the copy gets an empty state
            // name.
            ICollection<object> typeState = await _Repository.LoodsmanClient.Metadata.GetInfoAboutTypeAsync(source.Type.Name, 3, cancellationToken);
            string? defaultState = typeState?.Select(item => (GetInfoAboutTypeMode3OutputDto)item).FirstOrDefault(item => item.IsDefault == 1)?.Name;
            // The copy name gets a suffix with the local time in dd.MM.yy HH-mm-ss form.
            string name = source.Name + " - копия от " + DateTime.Now.ToString("dd'.'MM'.'yy' 'HH'-'mm'-'ss");
            // Types carrying the AutoGenerationKeyAttr marker get a new GUID as the name instead.
            if (source.Type.Markers.Contains("AutoGenerationKeyAttr"))
            {
                name = Guid.NewGuid().ToString();
            }

            List<FileInfo> fileList = new List<FileInfo>();
            // Document types carry their files over. Each file keeps its local path, and its name
            // gets the same time suffix before the extension, e.g. spec.pdf becomes "spec - копия
            // от <time>.pdf".
            if (source.Type.IsDocument)
            {
                IReadOnlyList<ITechObjectFile>? files = await source.Files.GetAll(cancellationToken);
                foreach (ITechObjectFile file in files)
                {
                    fileList.Add(new FileInfo
                    {
                        Filename = file.Name,
                        Localname = file.Path,
                        NewFilename = System.IO.Path.GetFileNameWithoutExtension(file.Name) + " - копия от " + DateTime.Now.ToString("dd'.'MM'.'yy' 'HH'-'mm'-'ss") + System.IO.Path.GetExtension(file.Name),
                        NewLocalname = file.Path
                    });
                }
            }

            // The copy is made from the source version with Params passed as 4. The server returns
            // only the new id, which is read back.
            CreateCopyInputDto copy = new CreateCopyInputDto()
            {
                VersionId = source.Id,
                ProductName = name,
                StateName = defaultState ?? string.Empty,
                Params = 4,
                FileList = fileList
            };
            int id = await _Repository.LoodsmanClient.EditObject.CreateCopyAsync(copy, cancellationToken);
            return await _Repository.Objects.GetById(id, cancellationToken);
        }

        /// <summary>
        /// Асинхронно рекурсивно копирует объект вместе с дочерними объектами.
        /// </summary>
        /// <param name="parent">Родительский объект, к которому присоединяется копия.</param>
        /// <param name="copyLink">Копируемая связь.</param>
        /// <param name="errors">Список ошибок копирования.</param>
        /// <param name="cancellationToken">Токен отмены.</param>
        /// <returns>Кортеж из скопированного объекта и скопированной связи.</returns>
        private async Task<(ITechObject? Object, ITechObjectsLink? Link)> CopyRecursive(
            ITechObject parent,
            ITechObjectsLink copyLink,
            List<(int ObjId, string Desc)> errors,
            CancellationToken cancellationToken)
        {
            // Copies one object, links the copy under parent, then recurses into the original's
            // direct children with the copy as their new parent.
            ITechObject copyObj = copyLink.Object2;
            ITechObject? newObj = null;
            ITechObjectsLink? newLink = null;

            try
            {
                // External objects are not duplicated: the existing object is linked under the new
                // parent and its children are not visited.
                if (IsExternal(copyLink.Object2))
                {
                    newObj = copyLink.Object2;
                }
                else
                {
                    newObj = await CopyObject(copyLink.Object2, cancellationToken);
                }

                // A failed copy is recorded and ends this branch. The errors list is shared by
                // concurrent branches, hence the lock.
                if (newObj == null)
                {
                    lock (errors)
                    {
                        errors.Add((copyObj.Id, Resources.FailedToExecuteCreateCopyMethod));
                    }
                    return (newObj, newLink);
                }

                newLink = await _Repository.ObjectsLinks.CreateCopy(copyLink, parent, newObj, cancellationToken);
                if (IsExternal(copyLink.Object2))
                {
                    return (newObj, newLink);
                }
            }
            catch (Exception x)
            {
                // An exception during copying or linking is recorded with its message instead of
                // propagating, so one failing branch does not stop its siblings.
                lock (errors)
                {
                    errors.Add((copyObj.Id, x.Message));
                }
                return (newObj, newLink);
            }

            // Children are read from the original object, not from the copy.
            IReadOnlyList<ITechObjectsLink>? links = await copyObj.Links.GetAllByDirection(TechObjectsTypesLinkDirection.Direct, cancellationToken);
            if (links == null || links.Count == 0)
            {
                return (newObj, newLink);
            }

            // Each level has its own semaphore of Globals.BatchSize, so the number of concurrent
            // branches can grow with depth.
            var semaphore = new SemaphoreSlim(Globals.BatchSize, Globals.BatchSize);

            var tasks = new List<Task>();
            foreach (var link in links)
            {
                await semaphore.WaitAsync();

                tasks.Add(Task.Run(async () =>
                {
                    // Only links that allow copying are followed. Each child's result tuple is
                    // discarded, and its failures end up in errors.
                    if (await link.CanCreateCopy(cancellationToken))
                    {
                        await CopyRecursive(newObj, link, errors, cancellationToken);
                    }
                }, cancellationToken)
                    .ContinueWith(_ => semaphore.Release()));
            }

            // Returns only after the whole subtree below this object has been processed.
            await Task.WhenAll(tasks);

            return (newObj, newLink);
        }
        #endregion
        #region ITechObjectsSource
        
        /// <summary>
        /// The explicit interface members forward to the methods above, which makes the private
        /// Delete overloads, CanDelete and GetObjectsCreationActionInfo reachable through
        /// ITechObjectsSource.
        /// </summary>
        async Task<ITechObject?> ITechObjectsSource.GetById(int id, CancellationToken cancellationToken)
        {
            return await GetById(id, cancellationToken);
        }

        async Task<IReadOnlyList<ITechObject>> ITechObjectsSource.GetByIds(IEnumerable<int> ids, CancellationToken cancellationToken)
        {
            return await GetByIds(ids, cancellationToken);
        }

        async Task<IReadOnlyList<ITechObject>> ITechObjectsSource.GetAllByType(ITechObjectType type, CancellationToken cancellationToken)
        {
            return await GetAllByType(type, cancellationToken);
        }

        /// <summary>
        /// Passes the interface's tuples, whose value may be null, on to the overload above. A null
        /// value ends up as an empty value in the generated condition.
        /// </summary>
        async Task<IReadOnlyList<ITechObject>> ITechObjectsSource.GetAllByType(ITechObjectType type, IEnumerable<(string attributeName, string? attributeValue)> attributes, CancellationToken cancellationToken)
        {
            return await GetAllByType(type, attributes, cancellationToken);
        }

        async Task<IReadOnlyList<ITechObject>> ITechObjectsSource.GetAllByTypes(IEnumerable<ITechObjectType> types, string? name, CancellationToken cancellationToken)
        {
            return await GetAllByTypes(types, name, cancellationToken);
        }

        async Task<ITechObject?> ITechObjectsSource.Create(ITechObjectType type, string name, CancellationToken cancellationToken)
        {
            return await Create(type, name, cancellationToken);
        }

        async Task<ITechObject?> ITechObjectsSource.CreateFromPolynom(string location, IReadOnlyList<int> typesIds, string name, CancellationToken cancellationToken)
        {
            return await CreateFromPolynom(location, typesIds, name, cancellationToken);
        }

        async Task ITechObjectsSource.DeleteByIds(ICollection<int> ids, CancellationToken cancellationToken)
        {
            await DeleteByIds(ids, cancellationToken);
        }

        async Task<TechObjectDeleteResultDto> ITechObjectsSource.Delete(ITechObjectsLink link, bool recursive, CancellationToken cancellationToken)
        {
            return await Delete(link, recursive, cancellationToken);
        }

        async Task<IReadOnlyCollection<TechObjectDeleteResultDto>> ITechObjectsSource.Delete(IReadOnlyCollection<ITechObjectsLink> links, bool recursive, CancellationToken cancellationToken)
        {
            return await Delete(links, recursive, cancellationToken);
        }

        /// <summary>
        /// The id-based Delete is private and reachable only through this member.
        /// </summary>
        async Task<TechObjectDeleteResultDto> ITechObjectsSource.Delete(int objId, bool recursive, CancellationToken cancellationToken)
        {
            return await Delete(objId, recursive, cancellationToken);
        }

        async Task<bool> ITechObjectsSource.Exists(ITechObjectType type, string name, CancellationToken cancellationToken)
        {
            return await Exists(type, name, cancellationToken);
        }

        bool ITechObjectsSource.CanCreate(ITechObjectType type)
        {
            return CanCreate(type);
        }

        /// <summary>
        /// CanDelete is private and exposed to callers only through this member.
        /// </summary>
        bool ITechObjectsSource.CanDelete(ITechObject obj)
        {
            return CanDelete(obj);
        }

        async Task<TechObjectCopyResult> ITechObjectsSource.CreateCopy(ITechObject parent, ITechObjectsLink prototypeLink, bool recursive, CancellationToken cancellationToken)
        {
            return await CreateCopy(parent, prototypeLink, recursive, cancellationToken);
        }

        async Task<TechObjectCreateVersionResult> ITechObjectsSource.CreateVersion(ITechObject obj, IReadOnlyList<ITechObjectsLink>? links, int versionSegmentIndexToIncrease, CancellationToken cancellationToken)
        {
            return await CreateVersion(obj, links, versionSegmentIndexToIncrease, cancellationToken);
        }

        async Task<IReadOnlyCollection<TechObjectCreationActionInfoResult>> ITechObjectsSource.GetObjectsCreationActionInfo(IReadOnlyList<int> objectsIds, CancellationToken cancellationToken)
        {
            return await GetObjectsCreationActionInfo(objectsIds, cancellationToken);
        }

        #endregion

        /// <summary>
        /// Класс хранит информацию об объекте, который необходимо удалить.
        /// </summary>
        private sealed class DeletionObject
        {
            /// <summary>
            /// Объект.
            /// </summary>
            public ITechObject Object { get; set; }

            /// <summary>
            /// Связь объекта, который необходимо удалить. 
            /// </summary>
            public ITechObjectsLink Link { get; set; }

            /// <summary>
            /// Флаг, указывающий следует ли разорвать связь с родительским объектом.
            /// </summary>
            public bool DelLink { get; set; }
        }
    }
}
