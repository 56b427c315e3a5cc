/*
 * Edits the object structure of variative and prototype technologies, and reads their per-variant
 * data. Changing an object copies it, re-points every occurrence of the old link in the variant to
 * the copy, and moves the child links onto the copy. Excluding an object removes its links and
 * records exclusion data. Creating links or copies in a prototype also fills the derived variative
 * links through FillDataLinkRecursive. Deleting from a prototype first deletes the derived links
 * in variative technologies and changed objects, then the prototype link itself. Every method
 * works through the shared _Repository, and the state queries read the Loodsman tree through its
 * client.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using System.Transactions;

using Welletec.Vertical;
using Welletec.Vertical.Core;
using Welletec.Vertical.Core.Loodsman;
using Welletec.Vertical.Loodsman;

namespace Welletec.Vertical.Core.Loodsman
{
    internal partial class TechTemplateManager : ITechTemplateManager
    {
        //Перед вызовом должна быть транзакция
        /// <summary>
        /// Изменить объект в вариативном технологическом процессе
        /// (Для этого создается копия объекта и вставляется вместо него)
        /// </summary>
        public async Task<ITechObjectsLink> ChangeObjectInVariativeTechnology(ITechObjectsLink link, int variativeTechnologyId, CancellationToken cancellationToken)
        {
            // Both ends start as the link's own objects. In dynamic mode they may be swapped for
            // the versions named by the dynamic status, and the copy and the child-link copying
            // then use those versions. The path search below still uses link.Object2.
            ITechObject actualParent = link.Object1;
            ITechObject actualChild = link.Object2;

            // Reference (external) objects are never copied. Only the templated state of the
            // existing link is marked Changed, and the same link is returned.
            if (IsExternal(actualChild))
            {
                await SetTemplatedStateChildren(link, TechObjectTemplatedStates.Changed, cancellationToken);
                return link;
            }

            //Если динамический режим
            if (_Repository.Context.DynamicModeSettings.RuleId > 0)
            {
                // One message covers every dynamic-mode refusal: a missing status, an unmet rule,
                // or a version that cannot be loaded.
                var message = "Нельзя изменить неподобранный объект";
                // The status is looked up by type name and object name, not by id, so it can point
                // to another version of the same object.
                var parentStatus = await _Repository.ObjectsDynamicLinks.GetObjectDynamicStatus(actualParent.Type.Name, actualParent.Name, cancellationToken);
                //Если состав объекта, который раскрыт вне техпроцесса отличается и в главной базовой ветке ТП имп объекты не подобраны, родительский объект может быть не найден или запись не равна текущей
                if (!(parentStatus?.SatisfiesDynamicRule ?? false))
                {
                    // A null status counts as not satisfying the rule, through the ?? false.
                    throw new InvalidOperationException(message);
                }
                var childStatus = await _Repository.ObjectsDynamicLinks.GetObjectDynamicStatus(actualChild.Type.Name, actualChild.Name, cancellationToken);
                if (!(childStatus?.SatisfiesDynamicRule ?? false))
                {
                    throw new InvalidOperationException(message);
                }
                //Получаем/загружаем объекты по id из статуса если с обеих сторон статус не найден, выходим
                if (parentStatus.VersionIds[0] != actualParent.Id)
                {
                    // The first entry of VersionIds is taken as the version to work on. The object
                    // is reloaded only when it differs from the one the link holds.
                    actualParent = await _Repository.Objects.GetById(parentStatus.VersionIds[0], cancellationToken);
                }
                if (childStatus.VersionIds[0] != actualChild.Id)
                {
                    actualChild = await _Repository.Objects.GetById(childStatus.VersionIds[0], cancellationToken);
                }
                // GetById may return null for a version id that no longer resolves, so both ends
                // are checked after reloading.
                if(actualParent == null || actualChild == null)
                {
                    throw new InvalidOperationException(message);
                }
            }

            // The copy takes the place of the child in this variant. A null result means no copy
            // was made, and nothing has been changed yet at that point.
            var newObj = await CopyObject(actualChild, cancellationToken);
            if (newObj == null)
            {
                throw new InvalidOperationException(string.Format(Resources.FailedToCreateObjectCopy, actualChild.Name));
            }

            //Создаем связь с родителем
            var newLink = await _Repository.ObjectsLinks.CreateCopy(link, actualParent, newObj, cancellationToken);

            // Reads the variative data of the link being replaced. When no original link is
            // recorded, -1 is passed to GetById and originalLink comes back null. The original
            // object data then falls back to actualChild.
            var LinkInformation = (await GetObjectsLinkVariativeData(new List<int> { link.Id }, cancellationToken))?.FirstOrDefault();
            var originalLink = await _Repository.ObjectsLinks.GetById(LinkInformation?.OriginalLinkId ?? -1, cancellationToken);

            //Устанавливаем данные OriginalObject
            await SetOriginalObjectData(newObj, originalLink?.Id ?? -1, originalLink?.Object2 ?? actualChild, cancellationToken);

            //У нового объекта временно свойство Templated = True
            await SetTemplatedStateChildren(newLink, TechObjectTemplatedStates.Changed, cancellationToken);

            // Finds every path from the variant root down to the original child object. The base
            // path is the one that contains the link being changed. Every other path that reaches
            // the same object is re-pointed to the copy, so the object changes wherever it occurs
            // in the variant.
            var paths = await _Repository.ObjectsLinks.FindAllLinksPaths(variativeTechnologyId, link.Object2.Id, cancellationToken);
            var basePath = paths?.FirstOrDefault(path => path.Select(item => item.Id).Contains(link.Id));

            if (basePath != null)
            {
                foreach (var otherPath in paths.Where(item => item != basePath))
                {
                    var changeLink = otherPath.FirstOrDefault(item => item.Object2.Id == link.Object2.Id);
                    // A path is re-pointed only when it holds a different link to the same child
                    // with the same link type. For example, if object 12 is used under two
                    // operations with the same link type, both links are replaced by links to
                    // newObj.
                    if (changeLink != null && changeLink.Id != link.Id && changeLink.ObjectsTypesLink.LinkType.Id == link.ObjectsTypesLink.LinkType.Id)
                    {
                        //Создаем связь с родителем
                        await _Repository.ObjectsLinks.CreateCopy(changeLink, changeLink.Object1, newObj, cancellationToken);

                        //Удаляем старую связь
                        await _Repository.ObjectsLinks.DeleteById(changeLink.Id, cancellationToken);
                    }
                }
            }

            //Удаляем старую связь
            await _Repository.ObjectsLinks.DeleteById(link.Id, cancellationToken);

            //Получим все дочерние связи
            var childLinks = await _Repository.ObjectsLinks.GetObjectLinks(actualChild, TechObjectsTypesLinkDirection.Parent, cancellationToken);

            //Создадим копии этих связей
            foreach (var childlink in childLinks)
            {
                //У дочерних объектов скопируем связи
                var changeLink = childlink;

                //Создадим связь с подчиненым
                var variantLink = await _Repository.ObjectsLinks.CreateCopy(changeLink, newObj, changeLink.Object2, cancellationToken);

                //Устанавливаем свойство Templated = False
                if (variantLink != null)
                {
                    // The copied child links point to the same child objects as before, now under
                    // newObj, and are marked NotChanged. Reference children also get the old link
                    // id as their original link attribute, so the state lookup below can match
                    // them.
                    await SetTemplatedStateChildren(variantLink, TechObjectTemplatedStates.NotChanged, cancellationToken);
                    // changeLink is still the child link of the old object, so the attribute
                    // stores the id of the link that was copied.
                    if (IsExternal(changeLink.Object2)) //Изменяем справочный объект
                    {
                        await SetOriginalLinkAttributeValue(variantLink, changeLink.Id, cancellationToken);
                    }
                }
            }

            //Устанавливаем данные в измененный объект
            if (!IsExternal(actualChild))
            {
                // Records the relation between the old and the new object within this variative
                // technology.
                await SetChangedObjectFamilyData(actualChild, newObj, variativeTechnologyId, false, cancellationToken);
            }

            // Returns the new parent-to-copy link. The link passed in has already been deleted.
            return newLink;
        }

        //Перед вызовом должна быть транзакция
        /// <summary>
        /// Исключить объект из карточки в вариативном технологическом процессе
        /// </summary>
        public async Task ExcludeObjectInVariativeTechnology(ITechObjectsLink link, int variativeTechnologyId, CancellationToken cancellationToken)
        {
            //Если объект не справочный проверяем нужно ли удалить связи с исключаемым объектом в измененных объектах
            if (!IsExternal(link.Object2))
            {
                // Uses the same path matching as ChangeObjectInVariativeTechnology. Other
                // occurrences of the same non-reference object with the same link type get
                // exclusion data and are deleted too.
                var paths = await _Repository.ObjectsLinks.FindAllLinksPaths(variativeTechnologyId, link.Object2.Id, cancellationToken);
                var basePath = paths?.FirstOrDefault(path => path.Select(item => item.Id).Contains(link.Id));

                if (basePath != null)
                {
                    foreach (var otherPath in paths.Where(item => item != basePath))
                    {
                        var excludeLink = otherPath.FirstOrDefault(item => item.Object2.Id == link.Object2.Id);
                        // Each extra occurrence gets its exclusion data recorded before its link
                        // is deleted, the same order as for the main link below.
                        if (excludeLink != null && excludeLink.Id != link.Id && excludeLink.ObjectsTypesLink.LinkType.Id == link.ObjectsTypesLink.LinkType.Id)
                        {
                            //Устанавливаем данные в исключаемые дочерние объекты в карточке
                            await SetExcludedChildrenData(excludeLink, variativeTechnologyId, cancellationToken);

                            //Удаляем старую связь
                            await _Repository.ObjectsLinks.DeleteById(excludeLink.Id, cancellationToken);
                        }
                    }
                }
            }

            //Устанавливаем данные в исключаемые дочерние объекты в карточке
            await SetExcludedChildrenData(link, variativeTechnologyId, cancellationToken);

            //Удаляем старую связь
            await _Repository.ObjectsLinks.DeleteById(link.Id, cancellationToken);

            //Очищаем данные
            await ClearVariativeDataOfChangedAndExcludedChildren(link.Object2, variativeTechnologyId, cancellationToken);
        }

        //Перед вызовом должна быть транзакция
        /// <summary>
        /// Вернуть объект в вариативном технологическом процессе
        /// </summary>
        public async Task<ITechObjectsLink> RestoreObjectInVariativeTechnology(ITechObjectsLink link, ITechObject variativeTechnology, CancellationToken cancellationToken)
        {
            // Reference objects and ordinary objects are restored by separate routines.
            if (IsExternal(link.Object2))
            {
                return await RestoreExternalObjectInVariativeTechnology(link, variativeTechnology, cancellationToken);
            }

            return await RestoreNotExternalObjectInVariativeTechnology(link, variativeTechnology, cancellationToken);
        }

        //Перед вызовом должна быть транзакция
        /// <summary>
        /// Добавить объект в дочерний объект измененного объекта
        /// </summary>
        public async Task<TechObjectsLinkTemplatedCreationResult> AddChildObject(ITechObject technology, ITechObject parent, ITechObject child, ITechLinkType linkType,
                                                                                CancellationToken cancellationToken)
        {
            // Works out the templated type of the single technology passed in. In the Templated
            // case the child's type must allow creation in a prototype, otherwise the call throws.
            var templatedType = (await GetTechnologiesTemplatedTypes(new List<ITechObject> { technology }, cancellationToken))[0];
            if (templatedType == TechTemplatedType.Templated && !child.Type.VariativeTechnologyOptions.Prototype.CanCreate)
            {
                throw new InvalidOperationException(Resources.ThisObjectTypeCannotAddedToChildrenObjects);
            }
            // Passing no copy link makes CreateLink build a new link instead of copying one.
            var link = await CreateLink(technology, parent, child, linkType, null, cancellationToken);
            return link;
        }

        //Перед вызовом должна быть транзакция
        /// <summary>
        /// Создать связь
        /// </summary>
        public async Task<TechObjectsLinkTemplatedCreationResult> CreateLink(ITechObject technology, ITechObject object1, ITechObject object2, ITechLinkType linkType,
                                                                                ITechObjectsLink copyLink, CancellationToken cancellationToken)
        {
            // With no copyLink the link is created from object1. Otherwise it is built by the
            // repository from copyLink as a template, between the given objects.
            var originalLink = copyLink == null ? await object1.Links.Create(object2, linkType, cancellationToken) : await _Repository.ObjectsLinks.CreateCopy(copyLink, object1, object2, cancellationToken);

            var templatedType = (await GetTechnologiesTemplatedTypes(new List<ITechObject> { technology }, cancellationToken))[0];

            // The new link is propagated into the dependent variative data according to the
            // templated type. The result carries both the prototype link and those derived links.
            var links = await FillDataLinkRecursive(templatedType, originalLink, cancellationToken);

            var result = new TechObjectsLinkTemplatedCreationResult();
            result.Link = originalLink;
            result.VariativeLinks = links;

            return result;
        }

        /// <summary>
        /// Создать копию объекта
        /// </summary>
        public async Task<TechObjectTemplatedCopyResult?> CreateCopy(ITechObject technology, ITechObject parent, ITechObjectsLink prototypeLink, CancellationToken cancellationToken)
        {
            // Unlike AddChildObject, a type that cannot be created yields a result with a
            // description and null object and link, instead of throwing.
            var templatedType = (await GetTechnologiesTemplatedTypes(new List<ITechObject> { technology }, cancellationToken))[0];
            if (templatedType == TechTemplatedType.Templated && !prototypeLink.Object2.Type.VariativeTechnologyOptions.Prototype.CanCreate)
            {
                return new TechObjectTemplatedCopyResult { Object = null, Link = null, VariativeLinks = null, Descriptions = new List<string> { Resources.ThisObjectTypeCannotAddedToChildrenObjects } };
            }

            var resultTemplatedCopy = new TechObjectTemplatedCopyResult();

            var copyObject = await _Repository.Objects.CreateCopy(parent, prototypeLink, true, cancellationToken);

            // When the repository copy returns null, the result keeps its default properties and
            // is returned as is.
            if (copyObject != null)
            {
                resultTemplatedCopy.Object = copyObject.Object;
                resultTemplatedCopy.Link = copyObject.Link;
                resultTemplatedCopy.Descriptions = copyObject.Descriptions;
                resultTemplatedCopy.VariativeLinks = null;
            }

            // Without a created link there is nothing to propagate, so VariativeLinks stays null.
            if (copyObject?.Link == null)
            {
                return resultTemplatedCopy;
            }

            // Derived links are filled only after the copy and its link exist.
            var links = await FillDataLinkRecursive(templatedType, copyObject.Link, cancellationToken);
            resultTemplatedCopy.VariativeLinks = links;
            return resultTemplatedCopy;
        }

        //Перед вызовом должна быть транзакция
        /// <summary>
        /// Удалить объект из прототипного технологического процесса
        /// </summary>
        public async Task<TechObjectDeleteResultDto> DeleteObjectFromPrototypeTechnology(ITechObjectsLink link, CancellationToken cancellationToken)
        {
            var deletionObj = link.Object2;
            var parent = link.Object1;

            // When the parent is a common technology, the dependent parents are its variative
            // technologies. Otherwise they are the changed copies of the parent.
            var changeParents = parent.IsInstanceOf(_COMMON_TECHNOLOGY_TYPE) ?
                await GetVariativeTechnologies(parent, cancellationToken) : await GetChangedObjects(parent, cancellationToken);

            // Changed copies of the object being deleted. Links to these copies are deleted as
            // well.
            var changeObjectsSource = await GetChangedObjects(deletionObj, cancellationToken);

            IReadOnlyList<ITechObjectsLink> variativeLinks = new List<ITechObjectsLink>();
            if (changeParents.Any())
            {
                // Finds the links of the same link type name that hang under the dependent
                // parents. A null answer becomes an empty list.
                variativeLinks = await _Repository.ObjectsLinks.Find(link.ObjectsTypesLink.LinkType.Name, TechObjectsTypesLinkDirection.Parent,
                                                                     changeParents.ToList(), cancellationToken) ?? new List<ITechObjectsLink>();
            }

            var checkLinks = new List<ITechObjectsLink>();
            // Selects the links that point to a changed copy of the deleted object.
            var checkVariativeLinks = variativeLinks.Where(item => changeObjectsSource.Select(changeObject => changeObject?.Id).Contains(item.Object2.Id));
            if (checkVariativeLinks.Any())
            {
                checkLinks.AddRange(checkVariativeLinks);
            }

            // Also selects the links that point directly to the deleted object itself.
            var checkSourceLinks = variativeLinks.Where(item => item.Object2.Id == deletionObj.Id);
            if (checkSourceLinks.Any())
            {
                checkLinks.AddRange(checkSourceLinks);
            }

            foreach (var delLink in checkLinks)
            {
                var wasDelete = false;

                // A reference object is deleted from a derived parent only when its original link
                // attribute equals the id of the prototype link being deleted. Other links to the
                // same reference object stay.
                if (IsExternal(delLink.Object2))
                {
                    //Проверка, что ссылка на удаляемый объект из призводного
                    var origLinkAttrValue = (await delLink.Attributes.GetByName(_PROTOTYPE_ORIGINAL_LINK_ATTR, cancellationToken))?.Value.ToString();
                    if (origLinkAttrValue == link.Id.ToString())
                    {
                        var delResult = await _Repository.Objects.Delete(delLink, true, cancellationToken);
                        wasDelete = delResult?.WasDelete ?? false;
                    }
                }
                else
                {
                    var delResult = await _Repository.Objects.Delete(delLink, true, cancellationToken);
                    wasDelete = delResult?.WasDelete ?? false;
                }

                // Children data of a derived parent is cleared only when its link was actually
                // deleted.
                if (wasDelete)
                {
                    await RemoveChildrenData(delLink.Object1, new List<int> { delLink.Id }, cancellationToken);
                }
            }

            // The prototype link is deleted last, after all derived links. Its parent's children
            // data is then cleared whatever the outcome, and only this deletion's result is
            // returned.
            var result = await _Repository.Objects.Delete(link, true, cancellationToken);
            await RemoveChildrenData(parent, new List<int> { link.Id }, cancellationToken);
            return result;
        }

        /// <summary>
        /// Получить шаблонные состояния объекта в каждом из вариантов
        /// </summary>
        public async Task<List<TechObjectStatesByVariantsDto>> GetObjectTemplatedStatesByVariants(ITechObjectsLink link, IReadOnlyList<int> variantsIds, CancellationToken cancellationToken)
        {
            // Reference objects are matched through their original link attribute. Other objects
            // go through the general state lookup.
            if (IsExternal(link.Object2))
            {
                return await GetExternalObjectTemplatedStatesByVariants(link, variantsIds, cancellationToken);
            }

            return await GetTechObjectStatesByVariants(link, variantsIds, cancellationToken);
        }

        //Метод получения шаблонных состояний справочных объектов
        private async Task<List<TechObjectStatesByVariantsDto>> GetExternalObjectTemplatedStatesByVariants(ITechObjectsLink link, IReadOnlyList<int> variantsIds, CancellationToken cancellationToken)
        {
            if (!IsExternal(link.Object2))
            {
                throw new InvalidOperationException("Объект не является справочным");
            }

            // One entry is made per requested variant, so an empty list of variant ids gives an
            // empty result.
            var result = new List<TechObjectStatesByVariantsDto>();
            foreach (var variantId in variantsIds)
            {
                // Undefined marks "not yet resolved". Each entry keeps it until it is set to
                // Excluded or to the stored state of its link. LinkId 0 stays in place for
                // variants where no node is found.
                result.Add(new TechObjectStatesByVariantsDto { VariantId = variantId, TemplatedState = TechObjectTemplatedStates.Undefined, LinkId = 0 });
            }

            // The prototype technology is found from the first variant only, and its tree serves
            // every variant. When the variant or its prototype cannot be found, all entries are
            // returned still Undefined.
            var variativeTechnology = await _Repository.Objects.GetById(variantsIds.FirstOrDefault(), cancellationToken);
            if (variativeTechnology == null)
            {
                return result;
            }

            var prototypeTechnology = await GetPrototypeTechnology(variativeTechnology, cancellationToken);
            if (prototypeTechnology == null)
            {
                return result;
            }

            var originalLinkId = -1;

            if (IsExternal(link.Object2))
            {
                // Reads the link id stored on this reference link, or -1 when none is stored. Tree
                // nodes are later matched against this value.
                originalLinkId = await GetOriginalLinkAttributeValue(link, cancellationToken) ?? -1;
            }
            ICollection<GetFullTreeOutputDto>? tree = null;
            //проверям чекаут, 
            string? checkoutId = null;
            // When the context has no checkout, a temporary one is created and connected to only
            // for reading the tree.
            if (_Repository.Context.CheckoutId == 0)
            {
                checkoutId = await _Repository.LoodsmanClient.CheckOut.CheckOutAsync(string.Empty, string.Empty, string.Empty, null, cancellationToken);
            }
            try
            {
                if (!string.IsNullOrEmpty(checkoutId))
                {    //вход
                    await _Repository.LoodsmanClient.CheckOut.ConnectToCheckOutAsync(checkoutId, _Repository.LoodsmanClient.Database, cancellationToken);
                }
                tree = await _Repository.LoodsmanClient.ObjectInfo.GetFullTreeAsync(prototypeTechnology.Id.ToString(), 0, cancellationToken);
            }
            finally
            {
                // The temporary checkout is cancelled in finally, so it is removed even when
                // reading the tree throws. CancellationToken.None keeps the cancel from being
                // skipped by a cancelled token.
                if (!string.IsNullOrEmpty(checkoutId))
                {    //отмена
                    var input = new CheckOutInDbInputDto()
                    {
                        CheckOutName = checkoutId,
                        DbName = _Repository.LoodsmanClient.Database
                    };
                    await _Repository.LoodsmanClient.CheckOut.CancelCheckOut2Async(input, CancellationToken.None);
                }
            }

            // Without a tree every entry is returned still Undefined.
            if (tree == null)
            {
                return result;
            }

            // All nodes of the prototype tree whose child is this reference object.
            var nodesChildCurObj = tree.Where(item => item.IdChild == link.Object2.Id).ToList();

            //Загружаем связи в память
            await _Repository.LoodsmanClient.ObjectInfo.LoadIdsAsync(new LoadsIdsInputDto()
            {
                Ids = string.Join(',', nodesChildCurObj.Select(item => item.IdLink)),
                Mode = (int)Internals.EObjectsType.LINKS
            }, cancellationToken);

            var originalLinkAttrType = _Repository.Model.AttributesTypes.GetByName(_PROTOTYPE_ORIGINAL_LINK_ATTR);

            //Берем связи, у которых значение прототипной ссылки = EntityId
            var attributes = await _Repository.LoodsmanClient.ObjectInfo.GetAttributesValuesGETAsync(originalLinkAttrType?.ExternalId.ToString() ?? "-1", (int)Internals.EObjectsType.LINKS,
                                                                                                    0, cancellationToken);
            // Keeps only the nodes whose link's original link attribute equals originalLinkId. For
            // example, if the object occurs in three nodes and originalLinkId is 57, only the
            // links whose attribute value is "57" remain.
            nodesChildCurObj.RemoveAll(item => !attributes.Where(attr => attr.Value == originalLinkId.ToString()).Select(attr => attr.IdLink).Contains(item.IdLink));

            var objectsVariants = new Dictionary<int, GetFullTreeOutputDto?>();

            // Groups the tree nodes by variant id. Each variant id is indexed directly below, so
            // it must be a key of this dictionary.
            var treeDictionary = GetDictionaryTreeByRootIds(tree, variantsIds);

            foreach (var variantId in variantsIds)
            {
                var childObj = treeDictionary[variantId];
                // The first matching node inside a variant's subtree is taken as that variant's
                // occurrence.
                var foundObj = nodesChildCurObj.FirstOrDefault(childObj.Contains);
                if (foundObj != null)
                {
                    objectsVariants.Add(variantId, foundObj);
                }
            }

            foreach (var res in result)
            {
                // A variant without a matching node is Excluded. A variant with one gets its link,
                // parent and child ids but stays Undefined until its stored state is read.
                if (!objectsVariants.ContainsKey(res.VariantId))
                {
                    res.TemplatedState = TechObjectTemplatedStates.Excluded;
                }
                else
                {
                    res.LinkId = objectsVariants[res.VariantId].IdLink;
                    res.ParentId = objectsVariants[res.VariantId].IdParent;
                    res.ObjectId = objectsVariants[res.VariantId].IdChild;
                }
            }

            // When every variant is Excluded, no links need to be loaded.
            if (!result.Any(item => item.TemplatedState == TechObjectTemplatedStates.Undefined))
            {
                return result;
            }

            // Loads each distinct link still Undefined, so that its stored templated state can be
            // read.
            var links = await _Repository.ObjectsLinks.GetByIds(result.Where(item => item.TemplatedState == TechObjectTemplatedStates.Undefined).Select(item => item.LinkId).Distinct().ToList(), cancellationToken);

            var statesDict = await GetObjectsTemplatedStates(links.ToList(), cancellationToken);
            foreach (var res in result.Where(item => item.TemplatedState == TechObjectTemplatedStates.Undefined))
            {
                if (statesDict.TryGetValue(res.LinkId, out var variantState))
                {
                    res.TemplatedState = variantState;
                    // A Variating state in one variant turns every other entry into
                    // ImaginaryVariation, including ones already Excluded. The filter of this loop
                    // is evaluated lazily, so later entries changed this way are skipped. For
                    // example, with variants A, B and C, if A is Variating then B and C become
                    // ImaginaryVariation and are not looked up.
                    if (variantState == TechObjectTemplatedStates.Variating)
                    {
                        foreach (var item in result.Where(item => item.VariantId != res.VariantId))
                        {
                            item.TemplatedState = TechObjectTemplatedStates.ImaginaryVariation;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Получить данные вариантного объекта из его родителя
        /// </summary>
        public async Task<IReadOnlyList<TechObjectVariativeData>> GetObjectsVariativeData(ICollection<int> ids, CancellationToken cancellationToken)
        {
            var result = new List<TechObjectVariativeData>();
            // The dictionaries come back in the same order as ids and are matched by position.
            var dicts = await GetDictionariesCustomDataObjects(ids, cancellationToken);
            for (int i = 0; i < ids.Count; i++)
            {
                // Variative data is stored as custom data under a fixed GUID. An object without it
                // gets an empty data object that carries only its source id.
                dicts[i].TryGetValue(new Guid(VARIATIVE_CUSTOMDATA_ID), out byte[]? data);
                if (data != null)
                {
                    var variativeData = new TechObjectVariativeData(data);
                    // The source id is set after parsing, so it always reflects the requested id.
                    variativeData.SourceObjectId = ids.ElementAt(i);
                    result.Add(variativeData);
                }
                else
                {
                    result.Add(new TechObjectVariativeData() { SourceObjectId = ids.ElementAt(i) });
                }
            }
            return result;
        }

        /// <summary>
        /// Получить словарь данных объектов по их Id
        /// </summary>
        public async Task<Dictionary<int, TechObjectVariativeData>> GetDictionaryObjectsVariativeData(IList<int> ids, CancellationToken cancellationToken)
        {
            // Same lookup as GetObjectsVariativeData, keyed by id. A duplicate id makes
            // Dictionary.Add throw an ArgumentException.
            var result = new Dictionary<int, TechObjectVariativeData>();
            var dicts = await GetDictionariesCustomDataObjects(ids, cancellationToken);
            for (int i = 0; i < ids.Count; i++)
            {
                dicts[i].TryGetValue(new Guid(VARIATIVE_CUSTOMDATA_ID), out byte[]? data);
                if (data != null)
                {
                    var variativeData = new TechObjectVariativeData(data);
                    result.Add(ids[i], variativeData);
                }
                else
                {
                    // Objects without variative custom data map to an empty data object, so every
                    // requested id is present in the result.
                    result.Add(ids[i], new TechObjectVariativeData());
                }
            }
            return result;
        }
    }
}
