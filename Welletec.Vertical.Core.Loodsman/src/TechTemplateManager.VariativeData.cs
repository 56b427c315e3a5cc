/*
 * Reads and writes per-object and per-link custom data, clears variative data across an object
 * tree, copies objects and turns link DTOs into tech objects. Custom data is kept on the Loodsman
 * side as base64 text of UTF-8 JSON for a Dictionary<Guid, byte[]>. The two Get methods decode
 * that form and the two Set methods re-encode it. Each Set method first loads the whole current
 * dictionary, replaces one Guid entry and writes the whole dictionary back, so entries under other
 * Guids survive. The explicit interface members at the end each forward to a same-named method of
 * the class.
 */
using Welletec.Vertical.Loodsman;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using FileInfo = Welletec.Vertical.Loodsman.FileInfo;

namespace Welletec.Vertical.Core.Loodsman
{
    internal partial class TechTemplateManager : ITechTemplateManager
    {
        #region Вспомогательные методы

        // Метод для получения множества словарей кастомных данных для объектов
        private async Task<IReadOnlyList<Dictionary<Guid, byte[]>>> GetDictionariesCustomDataObjects(ICollection<int> ids, CancellationToken cancellationToken)
        {
            // The result is positional: within the loop one dictionary is added per id, in the
            // order ids enumerates, so callers index it by position, as SetObjectVariativeData
            // does with [0].
            List<Dictionary<Guid, byte[]>> result = new();

            // The ids are sent as one comma-separated string, for example [12, 40] becomes
            // "12,40".
            var idsJoined = string.Join(',', ids.Select((id) => id.ToString()));
            var loodsmanObjects = await _Repository.LoodsmanClient.ObjectInfo.GetPropObjectsAsync(idsJoined, 0, cancellationToken);

            if (loodsmanObjects is null || !loodsmanObjects.Any())
            {
                // When the lookup returns nothing, the list is returned empty rather than holding
                // one empty dictionary per id.
                return result;
            }

            // One request covers every found object, keyed by its type id and key attribute
            // (Product), so spec info comes back in a single call rather than one call per id.
            GetSpecInfoForMainByTypeIdAndKeyAttrInputDto loodsmanDTO = new()
            {
                Consumer = "Вертикаль",
                Mains = loodsmanObjects.Select((item) => new TypeIdAndKeyAttribute()
                { IdType = item.IdType, KeyAttribute = item.Product }).ToList()
            };

            var specsInfo = await _Repository.LoodsmanClient.ObjectInfo.GetSpecInfoForMainByTypeIdAndKeyAttrAsync(loodsmanDTO, cancellationToken);

            // The loop runs over ids, not over the returned objects, so the result stays aligned
            // with the input; ids matched by IdVersion.
            foreach (var id in ids)
            {
                var loodsmanObject = loodsmanObjects.FirstOrDefault(item => item.IdVersion == id);
                if (loodsmanObject is null)
                {
                    result.Add(new());
                    continue;
                }

                // Spec info is matched back by the (type, key attribute) pair, so two ids that
                // share that pair receive the same decoded data.
                var specInfo = specsInfo.FirstOrDefault(item => item.TypeId == loodsmanObject.IdType && item.KeyAttribute == loodsmanObject.Product);
                if (specInfo?.SpecInfo is null)
                {
                    result.Add(new());
                    continue;
                }


                // Decoding runs base64, then UTF-8 text, then JSON; System.Text.Json reads byte[]
                // values as base64 strings, so each value is base64 inside JSON inside base64.
                // Malformed base64 throws FormatException and malformed JSON throws JsonException,
                // and neither is caught here.
                byte[] jsonBytes = Convert.FromBase64String(specInfo.SpecInfo);

                // Deserialize returns null for the JSON literal null, which the branch below turns
                // into an empty dictionary.
                Dictionary<Guid, byte[]>? output = JsonSerializer.Deserialize<Dictionary<Guid, byte[]>>(Encoding.UTF8.GetString(jsonBytes));

                if (output != null)
                {
                    result.Add(output);
                }
                else
                {
                    result.Add([]);
                }
            }

            return result;
        }

        // Метод для получения множества словарей кастомных данных для связей
        private async Task<IReadOnlyList<Dictionary<Guid, byte[]>>> GetDictionariesCustomDataLinks(ICollection<int> ids, CancellationToken cancellationToken)
        {
            List<Dictionary<Guid, byte[]>> result = new();

            // Links need no prior object lookup: spec info is requested directly by link id in one
            // call.
            var specsInfo = await _Repository.LoodsmanClient.ObjectInfo.GetSpecInfoForLinksAsync("Вертикаль", ids, string.Empty, cancellationToken);

            foreach (var id in ids)
            {
                // A link id with no returned entry or no SpecInfo gets an empty dictionary,
                // keeping positions aligned with ids.
                var specInfo = specsInfo.FirstOrDefault(item => item.Id == id);

                if (specInfo?.SpecInfo is null)
                {
                    result.Add(new());
                    continue;
                }
                byte[] jsonBytes = Convert.FromBase64String(specInfo.SpecInfo);

                Dictionary<Guid, byte[]>? output = JsonSerializer.Deserialize<Dictionary<Guid, byte[]>>(Encoding.UTF8.GetString(jsonBytes));

                if (output != null)
                {
                    result.Add(output);
                }
                else
                {
                    result.Add([]);
                }
            }

            return result;
        }

        // Сохранение вариативных данных объекта
        private async Task SetObjectVariativeData(ITechObject obj, ITechObjectVariativeData data, CancellationToken cancellationToken)
        {
            // Read-modify-write: the stored dictionary is loaded first so that entries under other
            // Guids are kept when the whole dictionary is written back.
            var dict = await GetDictionariesCustomDataObjects([obj.Id], cancellationToken);
            var spec = dict[0];
            // Removing an existing key first keeps Dictionary.Add from throwing ArgumentException
            // on a duplicate key, so the net effect is a replacement of the variative entry.
            if (spec.ContainsKey(new Guid(VARIATIVE_CUSTOMDATA_ID)))
                spec.Remove(new Guid(VARIATIVE_CUSTOMDATA_ID));
            spec.Add(new Guid(VARIATIVE_CUSTOMDATA_ID), data.Save());

            // Re-encoding mirrors the read path (JSON, then UTF-8 bytes, then base64), so
            // GetDictionariesCustomDataObjects can decode what is written.
            string stringJSON = JsonSerializer.Serialize(spec);
            string base64Encoded = Convert.ToBase64String(Encoding.UTF8.GetBytes(stringJSON));

            // The write addresses the object by its type's ExternalId and its Name, not by version
            // id; ExternalId is asserted non-null with the ! operator.
            SetMainSpecInfoByTypeIdAndKeyAttrInputDto loodsmanDTO = new()
            {
                Consumer = "Вертикаль",
                TypeId = obj.Type.ExternalId!,
                KeyAttr = obj.Name,
                SpecInfo = base64Encoded
            };
            await _Repository.LoodsmanClient.EditObject.SetMainSpecInfoByTypeIdAndKeyAttrAsync(loodsmanDTO, cancellationToken);
        }

        // Сохранение вариативных данных связи
        private async Task SetObjectsLinkVariativeData(ITechObjectsLink link, ITechObjectsLinkVariativeData data, CancellationToken cancellationToken)
        {
            // Same read-modify-write as for objects, keyed by the link id and a separate Guid.
            var dict = await GetDictionariesCustomDataLinks([link.Id], cancellationToken);
            var spec = dict[0];
            if (spec.ContainsKey(new Guid(VARIATIVE_LINK_CUSTOMDATA_ID)))
                spec.Remove(new Guid(VARIATIVE_LINK_CUSTOMDATA_ID));
            spec.Add(new Guid(VARIATIVE_LINK_CUSTOMDATA_ID), data.Save());

            string stringJSON = JsonSerializer.Serialize(spec);
            string base64Encoded = Convert.ToBase64String(Encoding.UTF8.GetBytes(stringJSON));

            SetLinkSpecInfoInputDto loodsmanDTO = new()
            {
                Consumer = "Вертикаль",
                LinkId = link.Id,
                SpecInfo = base64Encoded
            };
            // A failure while writing the link record is passed on to the caller.
            await _Repository.LoodsmanClient.EditObject.SetLinkSpecInfoAsync(string.Empty, loodsmanDTO, cancellationToken);
        }

        // Копирование объекта
        private async Task<ITechObject> CopyObject(ITechObject source, CancellationToken cancellationToken)
        {
            // Type info is requested in mode 3, and every item is cast to the mode-3 DTO; the
            // first state flagged IsDefault == 1 gives the state name, and without one an empty
            // string is sent.
            var list = await _Repository.LoodsmanClient.Metadata.GetInfoAboutTypeAsync(source.Type.Name, 3, cancellationToken);
            var defaultState = list?.Select(item => (GetInfoAboutTypeMode3OutputDto)item).FirstOrDefault(item => item.IsDefault == 1)?.Name;
            // The suffix format uses quoted literals, so dots and hyphens stay fixed regardless of
            // culture: two-digit day, month and year joined by dots, a space, then hours, minutes
            // and seconds joined by hyphens, in local time.
            var productName = source.Name + " - копия от " + DateTime.Now.ToString("dd'.'MM'.'yy' 'HH'-'mm'-'ss");
            // Types carrying the AutoGenerationKeyAttr marker get a fresh Guid string as the name,
            // replacing the timestamped one.
            if (source.Type.Markers.Contains("AutoGenerationKeyAttr"))
            {
                productName = Guid.NewGuid().ToString();
            }

            var fileList = new List<FileInfo>();

            // Only document types have their files copied; each new file name gets the same suffix
            // inserted before the extension, and the local path is unchanged. DateTime.Now is read
            // again for each file, so a file's stamp can differ from the product name's by a
            // second.
            if (source.Type.IsDocument)
            {
                var files = await source.Files.GetAll(cancellationToken);
                foreach (var file in files)
                {
                    fileList.Add(new FileInfo()
                    {
                        Filename = file.Name,
                        Localname = file.Path,
                        NewFilename = Path.GetFileNameWithoutExtension(file.Name) + " - копия от " + DateTime.Now.ToString("dd'.'MM'.'yy' 'HH'-'mm'-'ss") + Path.GetExtension(file.Name),
                        NewLocalname = file.Path
                    });
                }
            }

            var parameters = new CreateCopyInputDto
            {
                VersionId = source.Id,
                ProductName = productName,
                StateName = defaultState ?? string.Empty,
                Params = 4,
                FileList = fileList
            };
            // The copy is made by the Loodsman client, which returns the new id; the object is
            // then reloaded through the repository to return a full ITechObject.
            var idCopyObject = await _Repository.LoodsmanClient.EditObject.CreateCopyAsync(parameters, cancellationToken);

            return await _Repository.Objects.GetById(idCopyObject, cancellationToken);

        }

        // Очистка вариативных данных объекта и всего его дерева
        private async Task ClearVariativeDataOfChangedAndExcludedChildren(ITechObject originalObj, int variativeTechnologyId, CancellationToken cancellationToken)
        {
            // Objects that IsExternal reports are left untouched.
            if (IsExternal(originalObj))
                return;

            // Work starts from the original object when GetOriginalObject returns one, and
            // otherwise from the given object.
            var originalChildObj = await GetOriginalObject(originalObj, cancellationToken) ?? originalObj;

            var allNodes = await _Repository.LoodsmanClient.ObjectInfo.GetFullTreeAsync(originalChildObj.Id.ToString(), 0, cancellationToken);
            if (allNodes?.Count == 0)
                return;

            // Two queries run over the same link ids: this one supplies link names (Mode1 DTOs),
            // the next supplies parent and child ids, types and names (Mode2 DTOs); OfType keeps
            // only the expected DTO shape.
            var links = await _Repository.LoodsmanClient.ObjectInfo.GetInfoAboutLinksByIdsAsync(allNodes.Select(node => node.IdLink), GetInfoAboutLinkMode.ParentsAndAttributes, cancellationToken);
            var linksInfo = links.OfType<GetInfoAboutLinkMode1OutputDto>();

            var childrenQuery = await _Repository.LoodsmanClient.ObjectInfo.GetInfoAboutLinksByIdsAsync(allNodes.Select(node => node.IdLink), GetInfoAboutLinkMode.Parents, cancellationToken);
            var children = childrenQuery.OfType<GetInfoAboutLinkMode2OutputDto>();
            // childrenObjects is built once here; the tasks below look up the object to save in it
            // by SourceObjectId.
            var childrenObjects = ConvertListDto(children);

            // _LINK_OPER_TYPES is a semicolon-separated list, and trimming lets "A; B" match a
            // child type of "B".
            var operTypes = _LINK_OPER_TYPES.Split(";")?.Select(item => item.Trim());
            // The loop stops at the first node without link or child info, and also right after
            // marking a node, so at most one node is marked.
            foreach (var node in allNodes)
            {
                var linkInfo = linksInfo?.FirstOrDefault(item => item.Id == node.IdLink);
                var child = children?.FirstOrDefault(item => item.IdChild == node.IdChild);
                if (linkInfo is null || child is null)
                    break;
                // A node is marked when an operation link of _LINK_OPER_LINK_TYPE leads to one of
                // the listed operation types, or a template link leads to _COMMON_OPERATION_TYPE.
                if ((linkInfo.Name == _LINK_OPER_LINK_TYPE && operTypes.Contains(child.ChildType)) ||
                    (linkInfo.Name == _TEMPLATE_OPER_LINK_TYPE && child.ChildType == _COMMON_OPERATION_TYPE))
                {
                    // Setting all three ids to -1 cuts the node out of the parent-child matching
                    // used by the walk below.
                    node.IdLink = -1;
                    node.IdChild = -1;
                    node.IdParent = -1;
                    break;
                }
            }


            var subtreeNodes = new List<GetFullTreeOutputDto>();
            // The root is the node whose child is the working object; with no such node the
            // subtree stays empty and an empty id list is passed on.
            var root = allNodes.FirstOrDefault(item => item.IdChild == originalChildObj.Id);
            if (root != null)
                subtreeNodes.Add(root);

            // Breadth-first walk: subtreeNodes grows while it is being iterated, so every descendant
            // reachable from the root is collected. Nodes set to -1 above have no parent match and
            // are not reached through their own id.
            for (int i = 0; i < subtreeNodes.Count; i++)
            {
                var node = subtreeNodes[i];
                // A node's children are the nodes whose IdParent equals its IdChild. For example,
                // nodes (10→11), (10→12) and (11→13) with root child 10 give the order root, 11,
                // 12, 13.
                var subnodes = allNodes.Where(item => item.IdParent == node.IdChild);
                if (subnodes.Any())
                    subtreeNodes.AddRange(subnodes);
            }

            // Variative data is loaded for every collected object id, including the root's child.
            var dataListN = await GetObjectsVariativeData(subtreeNodes.Select(item => item.IdChild).ToList(), cancellationToken);
            if (dataListN == null)
                return;

            // The semaphore caps concurrent update tasks at Globals.BatchSize.
            var semaphore = new SemaphoreSlim(Globals.BatchSize, Globals.BatchSize);
            var tasks = new List<Task>();

            // Kept entries either have a family keyed by this variative technology or list the
            // working object's id as an excluded child value.
            dataListN = dataListN.Where(data => data != null && data.VariativeObjectsFamilies != null &&
            (data.VariativeObjectsFamilies.Any(change => change.Key == variativeTechnologyId) ||
            (data.ExcludedChildrenObjects.Any(item => item.Value == originalChildObj.Id) && !data.VariativeObjectsFamilies.Any(change => change.Key == variativeTechnologyId)))).ToList();

            foreach (var data in dataListN)
            {
                // Waiting before Task.Run makes the loop pause while BatchSize tasks are still
                // running.
                await semaphore.WaitAsync();
                tasks.Add(Task.Run(async () =>
                {
                    // Four link properties are cleared on the source object first; its variative
                    // data is then written back through SetObjectVariativeData, which replaces
                    // only the variative entry.
                    await _Repository.LoodsmanClient.EditObject.UpdateLinkValuesForObjectAsync(new UpdateLinkValuesInputDto()
                    {
                        Consumer = "Вертикаль",
                        VersionId = data.SourceObjectId,
                        ClearPropertyNameList = ["IdProductDependentRight", "IdProdDepRightCopy", "IdProductDependentLeft", "IdProdDepLeftCopy"]
                    }, cancellationToken);

                    // First throws InvalidOperationException when SourceObjectId is not among the
                    // objects built from the link info; that failure surfaces through WhenAll.
                    await SetObjectVariativeData(childrenObjects.First(item => item.Id == data.SourceObjectId), data, cancellationToken);
                }, cancellationToken).ContinueWith(t => { semaphore.Release(); return t; }).Unwrap());
            }
            // WhenAll waits for every task and then rethrows any failure.
            await Task.WhenAll(tasks);
        }

        // Удаление исключённого дочернего объекта из вариативных данных родительского объекта
        private async Task ClearVariativeDataOfExcludedChildren(ITechObjectsLink originalLink, int variativeTechnologyId, CancellationToken cancellationToken)
        {
            // Object1 of the link is treated as the parent whose variative data lists the excluded
            // child.
            var originalParentObj = originalLink.Object1;
            // The stored data is converted to a DTO for editing, then wrapped again in
            // TechObjectVariativeData so it can be saved with Save().
            var data = (await GetObjectsVariativeData([originalParentObj.Id], cancellationToken))[0].ToDto();
            var excludedList = data.ExcludedChildrenObjects;
            // The entry sought pairs this variative technology id with this link id;
            // FirstOrDefault yields the default value when none matches, and that value is what
            // Remove receives.
            var keyData = excludedList.FirstOrDefault(item => item.Key == variativeTechnologyId && item.Value == originalLink.Id);
            excludedList.Remove(keyData);
            data.ExcludedChildrenObjects = excludedList;
            var model = new TechObjectVariativeData(data);
            await SetObjectVariativeData(originalParentObj, model, cancellationToken);
        }

        #endregion

        #region Вспомогательные методы для конвертации

        // Конвертация множества DTO-объектов в объекты
        private IEnumerable<ITechObject> ConvertListDto(IEnumerable<GetInfoAboutLinkMode2OutputDto> source)
        {
            // Each link contributes two objects, its parent and its child, so shared parents
            // appear several times before Distinct.
            List<ITechObject> result = new();
            foreach (var item in source)
            {
                var dtoParent = new TechObjectDto
                {
                    Id = item.IdParent,
                    Name = item.ParentProduct,
                    TypeId = _Repository.Model.ObjectsTypes.GetByName(item.ParentType)?.Id ?? 0
                };
                result.Add(new TechObject(dtoParent, null, _Repository));

                var dtoChild = new TechObjectDto
                {
                    Id = item.IdChild,
                    Name = item.ChildProduct,
                    TypeId = _Repository.Model.ObjectsTypes.GetByName(item.ChildType)?.Id ?? 0
                };
                result.Add(new TechObject(dtoChild, null, _Repository));
            }

            // Distinct is deferred, so each enumeration of the returned sequence runs it again
            // over the built list, using TechObject's equality; the objects themselves are created
            // only once.
            return result.Distinct();
        }

        // Конвертация DTO-объекта в объект
        private ITechObject ConvertDto(CheckUniqueNameOutputDto from, string typeName)
        {
            // The type is dereferenced without a null check, so an unknown typeName throws
            // NullReferenceException.
            var dtoType = _Repository.Model.ObjectsTypes.GetByName(typeName);
            return new TechObject(new TechObjectDto
            {
                Id = from.IdVersion,
                AccessLevel = from.AccessLevel,
                Version = from.Version,
                Name = from.Product,
                TypeId = dtoType.Id
            }, null, _Repository);
        }

        // Проверка на то, можно ли изменять объект 
        // (если объект внешнего типа и имеет внешний id, 
        // то неизменен -> будет ошибка)
        private bool IsExternal(ITechObject techObject)
        {
            // All three must hold: the binding is Right or Left, the association is MainSpecData,
            // and ExternalId is non-empty; an object missing any one of them counts as changeable.
            return techObject.Type.Binding.Type is TechObjectTypeBindingType.Right or TechObjectTypeBindingType.Left
                && techObject.Type.Binding.AssociationType == TechObjectTypeBindingAssociationType.MainSpecData
                && !string.IsNullOrEmpty(techObject.ExternalId);
        }
        #endregion

        #region Реализация интерфейса

        /// <summary>
        /// The single-item form wraps the technology in a one-element list and takes element [0] of
        /// the batch result.
        /// </summary>
        async Task<TechTemplatedType> ITechTemplateManager.GetTechnologyTemplatedType(ITechObject technology, CancellationToken cancellationToken)
        {
            return (await GetTechnologiesTemplatedTypes([technology], cancellationToken))[0];
        }

        /// <summary>
        /// These explicit interface implementations are reachable only through an
        /// ITechTemplateManager reference; each one forwards its arguments and result unchanged.
        /// </summary>
        async Task<List<TechTemplatedType>> ITechTemplateManager.GetTechnologiesTemplatedTypes(List<ITechObject> technologies, CancellationToken cancellationToken)
        {
            return await GetTechnologiesTemplatedTypes(technologies, cancellationToken);
        }

        async Task<TechObjectTemplatedStates> ITechTemplateManager.GetObjectTemplatedState(ITechObjectsLink link, CancellationToken cancellationToken)
        {
            return await GetObjectTemplatedState(link, cancellationToken);
        }

        async Task<Dictionary<int, TechObjectTemplatedStates>> ITechTemplateManager.GetObjectsTemplatedStates(List<ITechObjectsLink> links, CancellationToken cancellationToken)
        {
            return await GetObjectsTemplatedStates(links, cancellationToken);
        }

        async Task<IReadOnlyList<ITechObject>> ITechTemplateManager.GetChangedObjects(ITechObject originalObj, CancellationToken cancellationToken)
        {
            return await GetChangedObjects(originalObj, cancellationToken);
        }

        async Task<ITechObject> ITechTemplateManager.GetPrototypeTechnology(ITechObject variativeTechnology, CancellationToken cancellationToken)
        {
            return await GetPrototypeTechnology(variativeTechnology, cancellationToken);
        }

        async Task<IReadOnlyList<ITechObject>> ITechTemplateManager.GetVariativeTechnologies(ITechObject prototypeTechnology, CancellationToken cancellationToken)
        {
            return await GetVariativeTechnologies(prototypeTechnology, cancellationToken);
        }

        async Task<bool> ITechTemplateManager.HasVariativeTechnologies(ITechObject prototypeTechnology, CancellationToken cancellationToken)
        {
            return await HasVariativeTechnologies(prototypeTechnology, cancellationToken);
        }

        async Task<ITechObjectsLink> ITechTemplateManager.ChangeObjectInVariativeTechnology(ITechObjectsLink link, int variativeTechnologyId, CancellationToken cancellationToken)
        {
            return await ChangeObjectInVariativeTechnology(link, variativeTechnologyId, cancellationToken);
        }

        async Task ITechTemplateManager.ExcludeObjectInVariativeTechnology(ITechObjectsLink link, int variativeTechnologyId, CancellationToken cancellationToken)
        {
            await ExcludeObjectInVariativeTechnology(link, variativeTechnologyId, cancellationToken);
        }

        /// <summary>
        /// Unlike Change and Exclude, which take the variative technology's id, Restore takes the
        /// technology object itself.
        /// </summary>
        async Task<ITechObjectsLink> ITechTemplateManager.RestoreObjectInVariativeTechnology(ITechObjectsLink link, ITechObject variativeTechnology, CancellationToken cancellationToken)
        {
            return await RestoreObjectInVariativeTechnology(link, variativeTechnology, cancellationToken);
        }

        async Task<TechObjectsLinkTemplatedCreationResult> ITechTemplateManager.AddChildObject(ITechObject technology, ITechObject parent, ITechObject child, ITechLinkType linkType, CancellationToken cancellationToken)
        {
            return await AddChildObject(technology, parent, child, linkType, cancellationToken);
        }

        async Task<TechObjectTemplatedCopyResult> ITechTemplateManager.CreateCopy(ITechObject technology, ITechObject parent, ITechObjectsLink prototypeLink, CancellationToken cancellationToken)
        {
            return await CreateCopy(technology, parent, prototypeLink, cancellationToken);
        }

        /// <summary>
        /// versionSegmentIndexToIncrease and the links list pass through untouched to the class's
        /// CreateVersion.
        /// </summary>
        async Task<TechObjectCreateVersionResult> ITechTemplateManager.CreateVersion(ITechObject technology, TechTemplatedType templatedType, ITechObject obj, ITechObjectsLink parentLink, IReadOnlyList<ITechObjectsLink> links, int versionSegmentIndexToIncrease, CancellationToken cancellationToken)
        {
            return await CreateVersion(technology, templatedType, obj, parentLink, links, versionSegmentIndexToIncrease, cancellationToken);
        }

        async Task<TechObjectsLinkTemplatedCreationResult> ITechTemplateManager.CreateLink(ITechObject technology, ITechObject object1, ITechObject object2, ITechLinkType linkType, ITechObjectsLink copyLink, CancellationToken cancellationToken)
        {
            return await CreateLink(technology, object1, object2, linkType, copyLink, cancellationToken);
        }

        /// <summary>
        /// The deletion result DTO from the class method is returned as is.
        /// </summary>
        async Task<TechObjectDeleteResultDto> ITechTemplateManager.DeleteObjectFromPrototypeTechnology(ITechObjectsLink link, CancellationToken cancellationToken)
        {
            return await DeleteObjectFromPrototypeTechnology(link, cancellationToken);
        }

        #endregion
    }
}
