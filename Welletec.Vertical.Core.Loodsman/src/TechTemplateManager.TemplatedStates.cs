/*
 * Works out and stores template-related state for technical objects by reading each object's
 * variative data, changing one part of its DTO form and writing it back through
 * SetObjectVariativeData. Every writer follows the same read-modify-write order:
 * GetObjectsVariativeData for a single id, ToDto, change the fields, build a new
 * TechObjectVariativeData, then save. GetPreviousTemplatedStateExternalObject decides states for
 * links to external components. It checks the parent's stored data first, then matches links
 * across earlier versions of the parent through a shared original-link attribute. Any link still
 * unresolved at the end is marked assembled. Other methods record or clear excluded, changed or
 * original-object data on the original parent.
 */
using Welletec.Vertical.Loodsman;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Welletec.Vertical.Core.Loodsman
{
    internal partial class TechTemplateManager : ITechTemplateManager
    {
        /// <summary>
        /// Returns the Id of every version of the family, ordered by its dotted version string. A
        /// null reply from the client gives an empty list.
        /// </summary>
        private async Task<List<int>> GetSortedListObjectVersions(int familyId, CancellationToken cancellationToken)
        {
            var objectVersions = (await _Repository.LoodsmanClient.ObjectInfo.ByMainAsync(familyId, cancellationToken))?.ToList()
                ?? new List<GetVersionListByMainIdOutputDto>();
            // Compares version strings segment by segment as integers, so "1.9" sorts before
            // "1.10" (9 - 10 < 0). When one string is a prefix of the other, the shorter one sorts
            // first: "1.2" against "1.2.1" reaches i = 2, which is past the end of the first
            // string, so the result is -1. A segment that is not an integer makes int.Parse throw.
            Comparison<GetVersionListByMainIdOutputDto> comparer =
                (ver1, ver2) =>
                {
                    var ver1Ids = ver1.Version.Split('.').Select(int.Parse);
                    var ver2Ids = ver2.Version.Split('.').Select(int.Parse);
                    for (int i = 0; i < Math.Max(ver1Ids.Count(), ver2Ids.Count()); i++)
                    {
                        if (i > ver1Ids.Count() - 1)
                        {
                            return -1;
                        }
                        if (i > ver2Ids.Count() - 1)
                        {
                            return 1;
                        }
                        if (ver1Ids.ElementAt(i) != ver2Ids.ElementAt(i))
                        {
                            return ver1Ids.ElementAt(i) - ver2Ids.ElementAt(i);
                        }
                    }
                    return 0;
                };
            objectVersions.Sort(comparer);
            return objectVersions.Select(item => item.Id).ToList();
        }

        /// <summary>
        /// Найти состояния у набора связей ссылок на внешний компонент из предыдущих версий родительских объектов
        /// </summary>
        /// <param name="links"></param>
        /// <param name="parentInfo"></param>
        /// <param name="cancellationToken"></param>
        private async Task<Dictionary<int, TechObjectTemplatedStates>> GetPreviousTemplatedStateExternalObject(List<ITechObjectsLink> links, Dictionary<int, TechObjectVariativeData> parentInfo, CancellationToken cancellationToken)
        {
            // Every link starts as STATE_UNDEF, so every input link has an entry even on the early
            // returns below. A link Id that appears twice makes Add throw.
            var result = new Dictionary<int, TechObjectTemplatedStates>();
            foreach (var link in links)
            {
                result.Add(link.Id, TechObjectTemplatedStates.STATE_UNDEF);
            }

            foreach (var link in links)
            {
                // First pass, from the parent's own data. A state stored for this link on the
                // parent wins. Otherwise a parent in STATE_ASSEMBLED makes the link assembled too.
                // Links whose parent has no data stay undefined.
                if (parentInfo.TryGetValue(link.Object1.Id, out TechObjectVariativeData objVarData))
                {
                    if (objVarData.ExternalChildrenStates.TryGetValue(link.Id, out TechObjectTemplatedStates state))
                    {
                        result.Remove(link.Id);
                        result.Add(link.Id, state);
                    }
                    else if (objVarData.TemplatedState == TechObjectTemplatedStates.STATE_ASSEMBLED)
                    {
                        result.Remove(link.Id);
                        result.Add(link.Id, TechObjectTemplatedStates.STATE_ASSEMBLED);
                    }
                }
            }

            // Only links still undefined go on to the version-history search. If none are left,
            // the result is final here.
            links = links.Where(link => result[link.Id] == TechObjectTemplatedStates.STATE_UNDEF).ToList();
            if (!links.Any())
            {
                return result;
            }

            // Asks for all versions of each remaining parent, looked up by product name and type
            // name.
            ICollection<ObjectUniqueNamesGroupDto> parentsVersionsSource = 
                await _Repository.LoodsmanClient.ObjectInfo.CheckUniqueNamesAsync(new CheckUniqueNamesInputDto() {
                    ObjectsData = links.Select(link => new ObjectData() { 
                            ProductName = link.Object1.Name, 
                            TypeName = link.Object1.Type.Name 
                        }).ToList() },
                    cancellationToken);

            List<CheckUniqueNameOutputDto> allPreviousParentsVersions = new();
            foreach (ITechObject parent in links.Select(link => link.Object1))
            {
                // The reply is matched back to the parent by name and type. A parent with no
                // matching group adds no earlier versions.
                var parentSource = parentsVersionsSource.FirstOrDefault(item => item.ProductName == parent.Name && item.TypeName == parent.Type.Name);
                if (parentSource != null)
                {
                    var parentVersions = await GetSortedListObjectVersions(parentSource.ObjectVersions.ToList(), cancellationToken);
                    
                    var parentVariative = parentVersions.FirstOrDefault(item => item.IdVersion == parent.Id);
                    if (parentVariative != null)
                    {
                        // Cuts the list at the parent's own version, keeping only the entries
                        // before it. Example: versions [A, B, C] with the parent at C leaves [A,
                        // B]. If the parent's version is not in the list, every version is kept.
                        var ind = parentVersions.IndexOf(parentVariative);
                        if (ind >= 0)
                        {
                            parentVersions.RemoveRange(ind, parentVersions.Count - ind);
                        }
                    }

                    if (parentVersions.Count > 0) {
                        allPreviousParentsVersions.AddRange(parentVersions);
                    }
                }
            }

            // Without any earlier parent versions there is nothing to match, so the undefined
            // links are returned as they are and are not turned into assembled.
            if (allPreviousParentsVersions.Count == 0)
            {
                return result;
            }

            // Fetches, in one call, the links of every earlier parent version whose link type
            // matches one of the remaining links. Ids are passed as comma-separated strings with
            // duplicates removed.
            var parentsIds = string.Join(',', allPreviousParentsVersions.Select(parent => parent.IdVersion).Distinct());
            var linksTypesIds = string.Join(',', links.Select(link => link.ObjectsTypesLink.LinkType.ExternalId).Distinct());
            var allPreviousParentsLinks = await _Repository.LoodsmanClient.ObjectInfo.GetLinkedObjectsForObjectsAsync(parentsIds, linksTypesIds, false, cancellationToken);
            if (allPreviousParentsLinks == null)
            {
                return result;
            }
            var linksIds = allPreviousParentsLinks.Select(link => link.IdLink).ToList();
            linksIds.AddRange(links.Select(link => link.Id));
            // Loads both the earlier links and the current ones in LINKS mode. The attribute
            // values read next must cover both sets.
            var openedLinks = string.Join(',', linksIds.Distinct());
            await _Repository.LoodsmanClient.ObjectInfo.LoadIdsAsync(new LoadsIdsInputDto() { Ids = openedLinks, Mode = (int)Internals.EObjectsType.LINKS }, cancellationToken);
            // If the original-link attribute type is not in the model, links cannot be matched
            // across versions, so the undefined links are returned unchanged.
            var attrType = _Repository.Model.AttributesTypes.GetByName(_PROTOTYPE_ORIGINAL_LINK_ATTR);
            if (attrType == null)
            {
                return result;
            }
            var attrValuesOfLinks = await _Repository.LoodsmanClient.ObjectInfo.GetAttributesValuesGETAsync(
                attrType.ExternalId.ToString(), (int)Internals.EObjectsType.LINKS, 0, cancellationToken);
            foreach (var link in links)
            {
                // Earlier versions of this link's parent are picked by product name only, then
                // walked in reverse, so the entry nearest the current version is tried first.
                var parentsVersionsOfLink = allPreviousParentsVersions.Where(item => item.Product == link.Object1.Name).Reverse();
                if (parentsVersionsOfLink.Any())
                {
                    // The value of the original-link attribute is the key that ties this link to
                    // its counterparts in earlier parent versions. A link without that value is
                    // left for the fallback below.
                    var origLinkId = attrValuesOfLinks.FirstOrDefault(item => item.IdLink == link.Id)?.Value;
                    if (origLinkId != null)
                    {
                        foreach (var parentVersion in parentsVersionsOfLink)
                        {
                            var previousParentsLinks = allPreviousParentsLinks.Where(item => item.IdParent == parentVersion.IdVersion).Select(item => item.IdLink);
                            // Looks for a link of this earlier parent version that carries the
                            // same original-link value. That earlier link's Id is then used to
                            // look up a stored state.
                            var origTemplatedLinkId = attrValuesOfLinks.FirstOrDefault(item => item.Value == origLinkId && previousParentsLinks.Contains(item.IdLink))?.IdLink;
                            if (origTemplatedLinkId != null)
                            {
                                // The stored state is read from the current parent's data
                                // (link.Object1.Id) under the earlier link's Id. The first version
                                // that yields a state ends the search for this link.
                                if (parentInfo.TryGetValue(link.Object1.Id, out TechObjectVariativeData objVarData) &&
                                    objVarData.ExternalChildrenStates.TryGetValue(origTemplatedLinkId.Value, out TechObjectTemplatedStates state))
                                {
                                    result.Remove(link.Id);
                                    result.Add(link.Id, state);
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            // Fallback: any link that is still undefined after the history search counts as
            // assembled.
            foreach (var linkId in links.Where(link => result[link.Id] == TechObjectTemplatedStates.STATE_UNDEF).Select(link => link.Id))
            {
                result.Remove(linkId);
                result.Add(linkId, TechObjectTemplatedStates.STATE_ASSEMBLED);
            }

            return result;
        }

        /// <summary>
        /// Установить состояние для дочернего объекта
        /// </summary>
        /// <param name="link"></param>
        /// <param name="childTemplatedState"></param>
        private async Task SetTemplatedStateChildren(ITechObjectsLink link, TechObjectTemplatedStates childTemplatedState, CancellationToken cancellationToken)
        {
            ITechObject parent = link.Object1;
            ITechObject childObj = link.Object2;

            // State is stored in one of two places. For an external child it goes on the parent,
            // in ExternalChildrenStates under the link Id. Otherwise it goes on the child's own
            // TemplatedState.
            ITechObject obj = IsExternal(childObj) ? parent : childObj;
            // Assumes GetObjectsVariativeData returns one entry per requested id, in order, so [0]
            // is the data for obj.
            TechObjectVariativeData data = (await GetObjectsVariativeData(new List<int>() { obj.Id }, cancellationToken))[0];

            TechObjectVariativeDataDto dto = data.ToDto();
            if (IsExternal(childObj))
            {
                // A missing dictionary is replaced by a new one. Remove before Add replaces any
                // existing state for this link without throwing on a duplicate key.
                Dictionary<int, TechObjectTemplatedStates> dict = data.ExternalChildrenStates ?? new();
                
                dict.Remove(link.Id);
                dict.Add(link.Id, childTemplatedState);
                dto.ExternalChildrenStates = dict;
            }
            else
            {
                dto.TemplatedState = childTemplatedState;
            }

            TechObjectVariativeData variativeData = new TechObjectVariativeData(dto);

            await SetObjectVariativeData(obj, variativeData, cancellationToken);
        }

        /// <summary>
        /// Заполнить состояние для объекта
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="state"></param>
        private async Task UpdateObjectTemplatedState(ITechObject obj, TechObjectTemplatedStates state, CancellationToken cancellationToken)
        {
            // Changes only TemplatedState. Every other part of the object's variative data is
            // written back as it was read.
            var dto = (await GetObjectsVariativeData(new List<int>() { obj.Id }, cancellationToken))[0].ToDto();
            dto.TemplatedState = state;
            TechObjectVariativeData variativeData = new TechObjectVariativeData(dto);

            await SetObjectVariativeData(obj, variativeData, cancellationToken);
        }

        /// <summary>
        /// Заполнить данные вариативной информации для переменного объекта
        /// </summary>
        /// <param name="variativeObj"></param>
        /// <param name="originalLinkId">Идентификатор ссылки на исходный компонент</param>
        /// <param name="originalObj"></param>
        private async Task SetOriginalObjectData(ITechObject variativeObj, int originalLinkId, ITechObject originalObj, CancellationToken cancellationToken)
        {
            // Links the variative object to its source by storing the source object's name, its Id
            // and the Id of the original link.
            var dto = (await GetObjectsVariativeData(new List<int>() { variativeObj.Id }, cancellationToken))[0].ToDto();
            dto.OriginalObjectKeyAttr = originalObj.Name;
            dto.OriginalObjectId = originalObj.Id;
            dto.OriginalLinkId = originalLinkId;

            TechObjectVariativeData variativeData = new TechObjectVariativeData(dto);

            await SetObjectVariativeData(variativeObj, variativeData, cancellationToken);
        }

        /// <summary>
        /// Установить в данные исходного компонента данные по связанному с ним вариативному структурному элементу
        /// </summary>
        /// <param name="originalObj"></param>
        /// <param name="variativeObj"></param>
        /// <param name="variativeTechnologyId">Техпроцесс вариативного компонента</param>
        /// <param name="delete">Удаление связи между объектами</param>
        private async Task SetChangedObjectFamilyData(ITechObject originalObj, ITechObject variativeObj, int variativeTechnologyId, bool delete, CancellationToken cancellationToken)
        {
            var dto = (await GetObjectsVariativeData(new List<int>() { originalObj.Id }, cancellationToken))[0].ToDto();
            var list = dto.VariativeObjectsFamilies;
            // VariativeObjectsFamilies holds (technology Id, family Id) pairs, one per variative
            // technology. Only the first pair for this technology is removed. A new pair is added
            // unless delete is set. Example: [(5, 10)] with technology 5, family 12 and delete
            // false becomes [(5, 12)].
            list.Remove(list.Find(item => item.Key == variativeTechnologyId));
            if (!delete)
            {
                list.Add(new KeyValuePair<int, int>(variativeTechnologyId, variativeObj.FamilyId));
            }
            dto.VariativeObjectsFamilies = list;

            TechObjectVariativeData variativeData = new TechObjectVariativeData(dto);

            await SetObjectVariativeData(originalObj, variativeData, cancellationToken);
        }

        /// <summary>
        /// Установить в данные исходного компонента данные по исключённому дочернему объекту/ссылке на внешний компонент
        /// </summary>
        /// <param name="excludedLink">Исключённая связь</param>
        /// <param name="variativeTechnologyId">Техпроцесс вариативного компонента</param>
        private async Task SetExcludedChildrenData(ITechObjectsLink excludedLink, int variativeTechnologyId, CancellationToken cancellationToken)
        {
            // Both ends are taken back to their originals. The child falls back to the excluded
            // link's own child when it has no original.
            ITechObject originalParentObj = await GetOriginalParentObject(excludedLink, cancellationToken);
            ITechObject originalChildObj = await GetOriginalObject(excludedLink.Object2, cancellationToken) ?? excludedLink.Object2;

            int originalLinkId = -1;
            // For an external child, the link Id comes from the original-link attribute, if the
            // link has one.
            if (IsExternal(excludedLink.Object2))
            {
                var linkId = await GetOriginalLinkAttributeValue(excludedLink, cancellationToken);
                if (linkId != null)
                {
                    originalLinkId = (int)linkId;
                }
            }
            // Otherwise, searches the original parent's links for one to the original child with
            // the same link type. If neither search succeeds, -1 is stored as the link Id.
            if (originalLinkId == -1)
            {
                var links = await originalParentObj.Links.Find(originalChildObj, cancellationToken);
                var originalLink = links?.FirstOrDefault(item => item.Object1.Id == originalParentObj.Id && item.Object2.Id == originalChildObj.Id && item.ObjectsTypesLink.LinkType.Id == excludedLink.ObjectsTypesLink.LinkType.Id);
                if (originalLink != null)
                {
                    originalLinkId = originalLink.Id;
                }
            }

            var dto = (await GetObjectsVariativeData(new List<int>() { originalParentObj.Id }, cancellationToken))[0].ToDto();
            var list = dto.ExcludedChildrenObjects;
            // Appends a (technology Id, link Id) pair to the original parent's excluded children.
            // An existing identical pair is not checked for, so repeated calls add repeated
            // entries.
            list.Add(new KeyValuePair<int, int>(variativeTechnologyId, originalLinkId));
            dto.ExcludedChildrenObjects = list;

            TechObjectVariativeData variativeData = new TechObjectVariativeData(dto);

            await SetObjectVariativeData(originalParentObj, variativeData, cancellationToken);
        }

        /// <summary>
        /// Удалить данные об исключённом дочернем объекте/ссылке на внешний компонент
        /// </summary>
        /// <param name="originalParentObj"></param>
        /// <param name="linksIds">Id исключённых ссылок</param>
        private async Task RemoveChildrenData(ITechObject originalParentObj, ICollection<int> linksIds, CancellationToken cancellationToken)
        {
            TechObjectVariativeDataDto dto = (await GetObjectsVariativeData(new List<int>() { originalParentObj.Id }, cancellationToken))[0].ToDto();
            var list = dto.ExcludedChildrenObjects;
            // elementsToDelete is a lazy query over list, so it shrinks by one after each removal.
            // Counting down from the last match keeps ElementAt(i) in range. Example: three
            // matches are removed at indices 2, 1, 0.
            var elementsToDelete = list.Where(item => linksIds.Contains(item.Value));
            for (int i = elementsToDelete.Count() - 1; i >= 0; i--)
            {
                list.Remove(elementsToDelete.ElementAt(i));
            }
            dto.ExcludedChildrenObjects = list;

            // Also drops any stored external-child states for the same link Ids from the original
            // parent.
            var dictEx = dto.ExternalChildrenStates;
            foreach (var pair in dictEx.Where(item => linksIds.Contains(item.Key)))
            {
                dictEx.Remove(pair.Key);
            }
            dto.ExternalChildrenStates = dictEx;

            TechObjectVariativeData variativeData = new TechObjectVariativeData(dto);

            await SetObjectVariativeData(originalParentObj, variativeData, cancellationToken);
        }

        /// <summary>
        /// Удалить данные об изменённом дочернем объекте/ссылке на внешний компонент
        /// </summary>
        /// <param name="changedParentObj"></param>
        /// <param name="linksIds">Id исключённых ссылок</param>
        private async Task RemoveChangedChildrenData(ITechObject changedParentObj, ICollection<int> linksIds, CancellationToken cancellationToken)
        {
            TechObjectVariativeDataDto dto = (await GetObjectsVariativeData(new List<int>() { changedParentObj.Id }, cancellationToken))[0].ToDto();
            var dict = dto.ExternalChildrenStates;
            // Clears only external-child states for the given links. The excluded-children list is
            // left as it is. Walking backwards keeps each index valid while the lazy query
            // shrinks.
            var elementsToDelete = dict.Where(item => linksIds.Contains(item.Key));
            for (int i = elementsToDelete.Count() - 1; i >= 0; i--)
            {
                dict.Remove(elementsToDelete.ElementAt(i).Key);
            }
            dto.ExternalChildrenStates = dict;

            TechObjectVariativeData variativeData = new TechObjectVariativeData(dto);

            await SetObjectVariativeData(changedParentObj, variativeData, cancellationToken);
        }

        /// <summary>
        /// Получить исходный объект для родительского объекта
        /// </summary>
        /// <param name="link">Связь</param>
        private async Task<ITechObject> GetOriginalParentObject(ITechObjectsLink link, CancellationToken cancellationToken)
        {
            ITechObject parentObj = link.Object1;
            TechObjectVariativeData variativeData = (await GetObjectsVariativeData(new List<int>() { parentObj.Id }, cancellationToken))[0];
            // An OriginalObjectId of zero or less means there is no original. In that case, or
            // when the lookup finds nothing, the link's own parent is returned.
            if (variativeData.OriginalObjectId > 0) {
                ITechObject? originalParentObj = await _Repository.Objects.GetById(variativeData.OriginalObjectId, cancellationToken);
                if (originalParentObj != null)
                {
                    parentObj = originalParentObj;
                }
            }
            return parentObj;
        }

        private async Task<IReadOnlyList<TechObjectsLinkVariativeData>> GetObjectsLinkVariativeData(ICollection<int> ids, CancellationToken cancellationToken)
        {
            var result = new List<TechObjectsLinkVariativeData>();
            // The custom-data dictionaries are used by position, so entry i is taken to belong to
            // the i-th id in ids.
            var dicCustomData = await GetDictionariesCustomDataLinks(ids, cancellationToken);
            for (int i = 0; i < ids.Count; i++)
            {
                // A link without data under the variative custom-data key gets a default
                // TechObjectsLinkVariativeData, so the result always has one entry per id.
                dicCustomData[i].TryGetValue(new Guid(VARIATIVE_LINK_CUSTOMDATA_ID), out byte[] customData);
                if (customData != null)
                {
                    TechObjectsLinkVariativeData variativeData = new TechObjectsLinkVariativeData(customData);
                    result.Add(variativeData);
                }
                else
                {
                    result.Add(new TechObjectsLinkVariativeData());
                }
            }
            return result;
        }
    }
}
