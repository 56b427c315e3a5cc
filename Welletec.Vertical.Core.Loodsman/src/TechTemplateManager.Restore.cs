/*
 * Restores an object of a variative technology to its original form from the prototype technology,
 * and supplies the lookups this needs. The restore takes the original link and any changed link
 * found for a link, and picks the parents in the variative technology that must receive a copy of
 * the original link. It then creates those copies marked with the original link id, deletes the
 * changed links and clears leftover variative data. Most lookups sort object versions by their
 * dotted version numbers, walk them newest first and keep the first version that has a path inside
 * a given technology. Links are matched to their prototype originals through the
 * _PROTOTYPE_ORIGINAL_LINK_ATTR attribute, which FillDataLink writes together with templated
 * states when links are filled in.
 */
using Welletec.Vertical.Core.Loodsman.Internals;
using Welletec.Vertical.Loodsman;
using System.Globalization;

namespace Welletec.Vertical.Core.Loodsman
{
    /// <inheritdoc/>
    internal partial class TechTemplateManager : ITechTemplateManager
    {
        /// <summary>
        /// Восстановление объекта внешней ТТП в вариативной составляющая.
        /// </summary>
        private async Task<ITechObjectsLink> RestoreNotExternalObjectInVariativeTechnology(ITechObjectsLink link, ITechObject variativeTechnology, CancellationToken cancellationToken)
        {
            // Item1 is the matching link in the prototype and Item2 the changed link in the
            // variative technology, or null when no changed link is found.
            var info = await GetTechnologiesActualLinksNotExternalObject(link, variativeTechnology, cancellationToken);

            if (info.Item1 is null)
            {
                throw new InvalidOperationException(Resources.NotFoundActualVersionOfOriginalObject);
            }

            // The original link, its child (the object being restored) and its prototype parent
            // are used unchanged for the rest of the method.
            var actualOriginalLink = info.Item1;
            var actualOriginalObj = actualOriginalLink.Object2;
            var actualOriginalParent = actualOriginalLink.Object1;

            // changesLinks are deleted at the end, changeParents each receive a copy of the
            // original link, and originalLinks get their excluded children's variative data
            // cleared.
            var changesLinks = new List<ITechObjectsLink>();
            var changeParents = new List<ITechObject>();
            var originalLinks = new List<ITechObjectsLink>();
            if (info.Item2 is not null)
            {
                changesLinks.Add(info.Item2);
                changeParents.Add(info.Item2.Object1);
                // Each path from the variative technology to the changed child ends in a link that
                // places that child under some parent, so several paths mean several places to
                // restore.
                var findChanged = await _Repository.ObjectsLinks.FindAllLinksPaths(variativeTechnology.Id, info.Item2.Object2.Id, cancellationToken);
                if (findChanged != null && findChanged.Count > 1) // Если два пути до одного и того же объекта
                {
                    // The changed link itself, already added above, is left out, and each link id
                    // is kept once. Links with another type name are left alone.
                    var copyLinks = findChanged.Select(list => list.Last()).Where(l => l.Id != info.Item2.Id && l.ObjectsTypesLink.LinkType.Name == info.Item2.ObjectsTypesLink.LinkType.Name).DistinctBy(l => l.Id).ToList();
                    if (copyLinks != null)
                    {
                        changesLinks.AddRange(copyLinks);
                        changeParents.AddRange(copyLinks.Select(l => l.Object1));
                    }
                }
            }
            else
            {
                // With no changed link, the method checks whether the original object already has
                // a path inside the variative technology; with no original object, -1 is sent as
                // the version id.
                var dataPath = await _Repository.LoodsmanClient.ObjectInfo.FindPathAsync(
                        new FindPathInputDto
                        {
                            IdVersion = actualOriginalObj?.Id ?? -1,
                            Context = variativeTechnology.Id.ToString()
                        }, cancellationToken);

                // A path means the object already sits there in its original state, so there is
                // nothing to restore and the method stops with an error.
                if (dataPath?.Count > 0)
                {
                    throw new InvalidOperationException(Resources.CannotRestoreObjectInStateOriginal);
                }

                // Now lets find path from prot for the given object              
                try
                {
                    var prototypeTechnology = await GetPrototypeTechnology(variativeTechnology, cancellationToken);

                    // The path search starts at the prototype technology, or at -1 when none is
                    // found; a null result counts as no paths and goes to the else branch.
                    var paths = (await _Repository.ObjectsLinks.FindAllLinksPaths(prototypeTechnology?.Id ?? -1, actualOriginalObj!.Id, cancellationToken))?.ToList();
                    // With zero paths or one path the else branch uses the parent of the actual
                    // original link directly.
                    if (paths?.Count() > 1)
                    {
                        // Если объект одновременно лежит в разных сборках в обычном состоянии и изменён в варианте, при этом в одной сборке объект изменён, а в другой - нет.
                        // Предпочитаем тот вариант, при котором объект изменён, в сборке Прототипа, т.к. в ЛС привязан атрибут _PROTOTYPE_ORIGINAL_LINK_ATTR
                        var variativeTechnologiesIds = (await GetVariativeTechnologies(prototypeTechnology, cancellationToken))?.Select(ttp => ttp.Id) ?? new List<int>();
                        // Paths are walked from last to first; when the prototype has no variative
                        // technologies the loop body never runs, and no parent is added here.
                        for (int i = paths.Count - 1; i >= 0 && variativeTechnologiesIds.Any(); --i)
                        {
                            if (!paths[i].Where(l => variativeTechnologiesIds.Contains(l.Object1.Id)).Any())  // Если сборка сменных объектов не входит
                            {
                                var originalLink = paths[i].LastOrDefault(l => l.Object2.Id == actualOriginalObj!.Id); // линк, к которому мог бы привязаться _PROTOTYPE_ORIGINAL_LINK_ATTR
                                // Only links whose link type name equals that of the link being
                                // restored are used.
                                if (originalLink != null && originalLink.ObjectsTypesLink.LinkType.Name == link.ObjectsTypesLink.LinkType.Name)
                                {
                                    // The prototype parent of that path is mapped to its current
                                    // changed counterpart in the variative technology.
                                    var changeParent = await FindActualChangedNotExternalObjectByOriginalObject(originalLink.Object1, variativeTechnology, cancellationToken);
                                    // A parent already in the list is skipped, so each parent gets
                                    // one copy and its original link is recorded once.
                                    if ((changeParent is not null) && !changeParents.Any(x => x.Id == changeParent.Id))
                                    {
                                        changeParents.Add(changeParent);
                                        originalLinks.Add(originalLink);
                                    }    
                                }
                            }                            
                        }
                    }
                    else
                    {
                        // Single-path case: the counterpart of the actual original parent is the
                        // only candidate.
                        var changeParent = await FindActualChangedNotExternalObjectByOriginalObject(actualOriginalParent, variativeTechnology, cancellationToken);
                        if (changeParent is not null)
                        {
                            changeParents.Add(changeParent);
                            originalLinks.Add(actualOriginalLink);
                        }
                    }
                }
                catch (InvalidOperationException) // no actual instance in the variative technology
                {
                    // The lookups throw a bare InvalidOperationException, for example when no
                    // family is recorded for any version of the variative technology; every such
                    // exception is reported with this message instead.
                    throw new InvalidOperationException(Resources.NotFoundActualVersionOfChangedParentObject);
                }
            }

            // Neither branch found a parent to receive the original object, so nothing is created
            // or deleted.
            if (!changeParents.Any())
            {
                throw new InvalidOperationException(Resources.NotFoundActualVersionOfChangedParentObject);
            }

            // The returned link is the copy made under the first parent in changeParents; in the
            // changed-link branch that is the changed link's parent.
            ITechObjectsLink? result = null;
            foreach (var changeParent in changeParents)
            {
                // Each copy links the same original child under a new parent; a null copy ends the
                // method before any changed link is deleted, while copies made for earlier parents
                // stay.
                var copyLink = await _Repository.ObjectsLinks.CreateCopy(actualOriginalLink, changeParent, actualOriginalObj, cancellationToken);

                if (copyLink is null)
                {
                    throw new InvalidOperationException(Resources.CouldNotCreateCopyOriginalLink);
                }
                else if (result is null)
                {
                    result = copyLink;
                }

                // The copy stores the id of the prototype link it was made from.
                var dto = new TechObjectsLinkVariativeDataDto { OriginalLinkId = actualOriginalLink.Id };

                // Any exception while storing this data is caught and the loop goes on with the
                // next parent.
                try
                {
                    await SetObjectsLinkVariativeData(copyLink, new TechObjectsLinkVariativeData(dto), cancellationToken);
                }
                catch
                {
                }
            }

            // Changed links are deleted, with their subtrees, only after every copy has been
            // created.
            foreach (var changedObjLink in changesLinks)
            {
                await _Repository.Objects.Delete(changedObjLink, recursive: true, cancellationToken);
            }

            // Variative data is cleared below the restored object in the variative technology,
            // then below each prototype link that was used to find a parent.
            await ClearVariativeDataOfChangedAndExcludedChildren(actualOriginalLink.Object2, variativeTechnology.Id, cancellationToken);
            foreach (var originalLink in originalLinks)
                await ClearVariativeDataOfExcludedChildren(originalLink, variativeTechnology.Id, cancellationToken);

            return result;
        }

        /// <summary>
        /// Maps a prototype object to its newest changed counterpart inside the variative
        /// technology, or returns null when no version of the recorded family lies inside it.
        /// </summary>
        private async Task<ITechObject?> FindActualChangedNotExternalObjectByOriginalObject(ITechObject originalObject, ITechObject variativeTechnology, CancellationToken cancellationToken)
        {
            ITechObject? changeObject = null;
            var actualtechnology = await GetPrototypeTechnology(variativeTechnology, cancellationToken);
            // The prototype technology itself corresponds to the variative technology, so no
            // lookup is needed.
            if (actualtechnology != null && originalObject.Id == actualtechnology.Id)
            {
                return variativeTechnology;
            }

            // VariativeObjectsFamilies of the original object maps variative technology version
            // ids to family ids of its changed counterpart.
            var objectsVariativeData = await GetObjectsVariativeData([originalObject.Id], cancellationToken);
            var customData = objectsVariativeData[0];
            // Versions of the variative technology are found by its type and name, sorted from
            // oldest to newest.
            var versions = await GetSortedListObjectVersions(variativeTechnology.Type.ExternalId, variativeTechnology.Name, cancellationToken);
            
            // Example: sorted versions with ids 10, 20, 30, 40 and a variative technology with id
            // 20 give i = 1; RemoveRange(2, 2) leaves 10, 20 and Reverse gives 20, 10. Only the
            // given version and older ones are consulted, newest first. When the id is missing, i
            // is -1 and all versions stay.
            int i = versions.FindIndex(item => item.IdVersion == variativeTechnology.Id);
            if (i >= 0 && i < (versions.Count - 1) )
            {
                versions.RemoveRange(i + 1, versions.Count - i - 1);
            }
            versions.Reverse();
            
            int actualObjFamilyId = -1;
            foreach (var version in versions)
            {
                // A version with no entry yields the default pair, whose value 0 does not stop the
                // loop.
                actualObjFamilyId = customData.VariativeObjectsFamilies.FirstOrDefault(item => item.Key == version.IdVersion).Value;
                if (actualObjFamilyId > 0)
                    break;
            }

            // No positive family id was found for any version; the restore turns this into a
            // message.
            if (actualObjFamilyId <= 0)
                throw new InvalidOperationException();

            // Ids of the family's versions, newest first.
            var curObjectVersions = await GetSortedListObjectVersions(actualObjFamilyId, cancellationToken);
            curObjectVersions.Reverse();
            
            foreach(var objVersionId in curObjectVersions)
            {
                // The first version with a static path from the variative technology wins.
                var objsPath = await _Repository.ObjectsStaticLinks.FindObjectsPath(variativeTechnology.Id, objVersionId, cancellationToken);
                if (objsPath != null && objsPath.Count > 0)
                {
                    // Last throws InvalidOperationException when the path has no element with
                    // Level 0.
                    var actualId = objsPath.Last(item => item.Level == 0).ObjectId;
                    changeObject = await _Repository.Objects.GetById(actualId, cancellationToken);
                    break;
                }
            }
            return changeObject;
        }

        /// <summary>
        /// For a link whose parent is Object1 and child Object2, finds the matching link in the
        /// prototype and the changed link in the variative technology, if any.
        /// </summary>
        private async Task<Tuple<ITechObjectsLink?, ITechObjectsLink?>> GetTechnologiesActualLinksNotExternalObject(ITechObjectsLink link, ITechObject variativeTechnology, CancellationToken cancellationToken)
        {
            Tuple<ITechObjectsLink?, ITechObjectsLink?> result = new(null,null);

            ITechObjectsLink? actualOriginalLink = null;
            ITechObjectsLink? actualChangeLink = null;

            var originalObj = link.Object2;
            var actualTTP = await GetPrototypeTechnology(variativeTechnology, cancellationToken);

            var changedObj = link.Object1;

            var objVariativeData = await GetObjectsVariativeData([changedObj.Id], cancellationToken);
            var customData = objVariativeData[0];
            // A parent in state Original means the given link is itself the prototype link; a
            // parent in any state other than Original or Changed leaves it null and ends in the
            // throw below.
            if (customData.TemplatedState == TechObjectTemplatedStates.Original)
            {
                actualOriginalLink = link;
            }
            else if (customData.TemplatedState == TechObjectTemplatedStates.Changed)
            {
                // OriginalObjectKeyAttr is used as the object name to find the newest version of
                // the original parent that lies inside the prototype, or inside -1 when no
                // prototype is found.
                var actualOriginalObjectId = await FindCurrentObjectIdFromVersions(link.Object1.Type.ExternalId, customData.OriginalObjectKeyAttr, actualTTP?.Id ?? -1, cancellationToken);
                if (actualOriginalObjectId is null)
                {
                    throw new InvalidOperationException(Resources.NotFoundOriginalObjectTTP);
                }

                // Among links into the original child, the one whose _PROTOTYPE_ORIGINAL_LINK_ATTR
                // equals the given link's id is the prototype link.
                var actualOriginalLinkId = await GetLinkIdByOriginalLinkId(actualOriginalObjectId.Value, originalObj!.Id, link.Id, cancellationToken);

                if (actualOriginalLinkId is null)
                {
                    throw new InvalidOperationException(Resources.NotFoundOriginalLinkForRestoreObject);
                }

                actualOriginalLink = await _Repository.ObjectsLinks.GetById(actualOriginalLinkId.Value, cancellationToken);

                var info = _Repository.LoodsmanClient.ObjectInfo;

                // If the changed parent has a path inside the variative technology, the given link
                // is the current changed link.
                var dataPath = await info.FindPathAsync(
                       new FindPathInputDto
                       {
                           IdVersion = changedObj!.Id,
                           Context = variativeTechnology.Id.ToString()
                       }, cancellationToken);

                if (dataPath?.Count > 0)
                {
                    actualChangeLink = link;
                }
            }

            if (actualOriginalLink is null)
            {
                throw new InvalidOperationException(Resources.NotFoundOriginalLinkForRestoreObject);
            }

            // Otherwise the changed link is searched for from the original parent's side.
            if (actualChangeLink is null)
            {
                // find changed link
                var objParentVariativeData = await GetObjectsVariativeData([actualOriginalLink.Object1.Id], cancellationToken);
                var dataOriginalParent = objParentVariativeData[0];
                var versionsVarTechnology = await GetSortedListObjectVersions(variativeTechnology.Type.ExternalId, variativeTechnology.Name, cancellationToken) ?? new();
                // LastOrDefault takes the last entry in VariativeObjects order whose key is a
                // version id of the variative technology; when none matches, the default pair's
                // value is null and the search ends.
                var changeObjTechExternalData = dataOriginalParent.VariativeObjects.LastOrDefault(item => versionsVarTechnology.Select(ver => ver.IdVersion).Contains(item.Key)).Value;
                if (changeObjTechExternalData != null)
                {
                    // The recorded value is used as an object name and looked up inside the
                    // prototype id, like the original parent above.
                    var actualChangeObjectId = await FindCurrentObjectIdFromVersions(link.Object1.Type.ExternalId, changeObjTechExternalData, actualTTP?.Id ?? -1, cancellationToken);
                    if (actualChangeObjectId != null)
                    {
                        var changeLinkId = await GetLinkIdByOriginalLinkId(actualChangeObjectId.Value, originalObj!.Id, link.Id, cancellationToken);
                        if (changeLinkId != null)
                        {
                            var changeLink = await _Repository.ObjectsLinks.GetById(changeLinkId.Value, cancellationToken);
                            // The statement after the blank line is the body of this if, so the
                            // link is taken only when its templated state is Changed.
                            if (changeLink != null &&
                                (await GetObjectsTemplatedStates(new() { changeLink }, cancellationToken)).TryGetValue(changeLink.Id, out var state) &&
                                (state == TechObjectTemplatedStates.Changed))

                            actualChangeLink = changeLink;
                        }
                    }
                }
            }
            
            result = new(actualOriginalLink, actualChangeLink);

            return result;
        }

        /// <summary>
        /// Does the same as GetTechnologiesActualLinksNotExternalObject for links to external
        /// objects, but links are matched by the stored original link id instead of the given
        /// link's id. It also has two early exits before that.
        /// </summary>
        private async Task<Tuple<ITechObjectsLink?, ITechObjectsLink?>> GetTechnologiesActualLinksExternal(ITechObjectsLink link, ITechObject variativeTechnology, CancellationToken cancellationToken)
        {
            Tuple<ITechObjectsLink?, ITechObjectsLink?> result = new(null, null);

            ITechObjectsLink? actualOriginalLink = null;
            ITechObjectsLink? actualChangeLink = null;

            // A child whose type has a typed binding returns a pair of nulls without any lookup.
            if (link.Object2.Type.Binding.Type == TechObjectTypeBindingType.TypedBinding)// filtering for type changes in prototype
            {
                return result;
            }

            // The original link id is read from the link's own _PROTOTYPE_ORIGINAL_LINK_ATTR; a
            // missing or unparsable value stops here.
            var originalLinkId = await GetOriginalLinkAttributeValue(link, cancellationToken);

            if (originalLinkId is null)
            {
                throw new InvalidOperationException(Resources.NotFoundOriginalLinkForRestoreObject);
            }
                // When the link has no state entry, TryGetValue leaves the default value, which is
                // checked the same way.
                var states = await GetObjectsTemplatedStates(new List<ITechObjectsLink>() { link }, cancellationToken);
                states.TryGetValue(link.Id, out var templatedState);
                // A link in state New has no prototype counterpart to return to.
                if (templatedState == TechObjectTemplatedStates.New)
                {
                    throw new InvalidOperationException(Resources.CannotRestoreObjectInStateNew);
                }

            var originalObj = link.Object2;
            var actualTTP = await GetPrototypeTechnology(variativeTechnology, cancellationToken);

            var changedObj = link.Object1;

            var objVariativeData = await GetObjectsVariativeData([changedObj.Id], cancellationToken);
            var customData = objVariativeData[0];
            // From here on the steps match the non-external version; the original link id is only
            // used when matching links.
            if (customData.TemplatedState == TechObjectTemplatedStates.Original)
            {
                actualOriginalLink = link;
            }
            else if (customData.TemplatedState == TechObjectTemplatedStates.Changed)
            {
                var actualOriginalObjectId = await FindCurrentObjectIdFromVersions(link.Object1.Type.ExternalId, customData.OriginalObjectKeyAttr, actualTTP?.Id ?? -1, cancellationToken);
                if (actualOriginalObjectId is null)
                {
                    throw new InvalidOperationException(Resources.NotFoundOriginalObjectTTP);
                }

                // The prototype link is the one into the original child whose attribute holds the
                // stored original link id.
                var actualOriginalLinkId = await GetLinkIdByOriginalLinkId(actualOriginalObjectId.Value, originalObj!.Id, originalLinkId.Value, cancellationToken);

                if (actualOriginalLinkId is null)
                {
                    throw new InvalidOperationException(Resources.NotFoundOriginalLinkForRestoreObject);
                }

                actualOriginalLink = await _Repository.ObjectsLinks.GetById(actualOriginalLinkId.Value, cancellationToken);

                var info = _Repository.LoodsmanClient.ObjectInfo;

                var dataPath = await info.FindPathAsync(
                       new FindPathInputDto
                       {
                           IdVersion = changedObj!.Id,
                           Context = variativeTechnology.Id.ToString()
                       }, cancellationToken);

                if (dataPath?.Count > 0)
                {
                    actualChangeLink = link;
                }
            }

            if (actualOriginalLink is null)
            {
                throw new InvalidOperationException(Resources.NotFoundOriginalLinkForRestoreObject);
            }

            if (actualChangeLink is null)
            {
                // find changed link
                var objParentVariativeData = await GetObjectsVariativeData([actualOriginalLink.Object1.Id], cancellationToken);
                var dataOriginalParent = objParentVariativeData[0];
                var versionsVarTechnology = await GetSortedListObjectVersions(variativeTechnology.Type.ExternalId, variativeTechnology.Name, cancellationToken) ?? new();
                // When no version of the variative technology is a key here, the value is null and
                // no changed link is searched for.
                var changeObjTechExternalData = dataOriginalParent.VariativeObjects.LastOrDefault(item => versionsVarTechnology.Select(ver => ver.IdVersion).Contains(item.Key)).Value;
                if (changeObjTechExternalData != null)
                {
                    var actualChangeObjectId = await FindCurrentObjectIdFromVersions(link.Object1.Type.ExternalId, changeObjTechExternalData, actualTTP?.Id ?? -1, cancellationToken);
                    if (actualChangeObjectId != null)
                    {
                        var changeLinkId = await GetLinkIdByOriginalLinkId(actualChangeObjectId.Value, originalObj!.Id, originalLinkId.Value, cancellationToken);
                        if (changeLinkId != null)
                        {
                            var changeLink = await _Repository.ObjectsLinks.GetById(changeLinkId.Value, cancellationToken);
                            // Only a link in state Changed is accepted as the changed link.
                            if (changeLink != null &&
                                (await GetObjectsTemplatedStates(new() { changeLink }, cancellationToken)).TryGetValue(changeLink.Id, out var state) &&
                                (state == TechObjectTemplatedStates.Changed))

                                actualChangeLink = changeLink;
                        }
                    }
                }
            }

            result = new(actualOriginalLink, actualChangeLink);

            return result;
        }

        /// <summary>
        /// Returns the id of a link into objectId2 whose _PROTOTYPE_ORIGINAL_LINK_ATTR equals
        /// originalLinkId, or null. For each path, all reverse links of the path's end object are
        /// searched, not only the links on the path.
        /// </summary>
        private async Task<int?> GetLinkIdByOriginalLinkId(int objectId1, int objectId2, int originalLinkId, CancellationToken cancellationToken)
        {
            int? id = null;
            var links = await _Repository.ObjectsLinks.FindAllLinksPaths(objectId1, objectId2, cancellationToken);
            if (links is not null)
            {
                foreach (var linksElements in links)
                {
                    // Null paths are skipped; an empty path would make Last throw.
                    if (linksElements is null)
                        continue;
                    var links1 = await linksElements.Last().Object2.Links.GetAllByDirection(TechObjectsTypesLinkDirection.Reverse, cancellationToken);

                    // Reads the attribute synchronously through .Result, which blocks the thread
                    // until the task ends. The first link whose attribute equals the original
                    // link id decides the whole path.
                    var link = links1.FirstOrDefault(link => link is not null && int.TryParse(link.Attributes.GetByName(_PROTOTYPE_ORIGINAL_LINK_ATTR, cancellationToken)?.Result?.Value?.ToString(), out int candidateId) && candidateId == originalLinkId);
                    // The chosen link's attribute is read and parsed a second time before its id
                    // is accepted; with no match, attrValue is null and the next path is tried.
                    var attrValue = link?.Attributes.GetByName(_PROTOTYPE_ORIGINAL_LINK_ATTR, cancellationToken).Result.Value;
                    if (attrValue != null && int.TryParse(attrValue.ToString(), out int linkId) && linkId == originalLinkId)
                    {
                        id = link?.Id;
                        break;
                    }
                }
            }
            return id;
        }

        /// <summary>
        /// Returns the id of the newest version, found by type and name, that has a path inside the
        /// object rootId, or null.
        /// </summary>
        private async Task<int?> FindCurrentObjectIdFromVersions(int typeId, string name, int rootId, CancellationToken cancellationToken)
        {
            int? curObjectId = null;
            var versionsByTypeName = await GetSortedListObjectVersions(typeId, name, cancellationToken);

            // A name with no versions returns null without any path lookup.
            if (versionsByTypeName is null || versionsByTypeName.Count == 0)
                return null;

            // inverse order
            versionsByTypeName.Reverse();
            var info = _Repository.LoodsmanClient.ObjectInfo;

            foreach (var version in versionsByTypeName)
            {
                var dataPath = await info.FindPathAsync(
                   new FindPathInputDto
                   {
                       IdVersion = version.IdVersion,
                       Context = rootId.ToString()
                   }, cancellationToken);

                // The first version, newest first, with a non-empty path wins, so older versions
                // are not checked.
                if (dataPath?.Count > 0)
                {
                    curObjectId = version?.IdVersion;
                    break;
                }
            }

            return curObjectId;
        }

        /// <summary>
        /// Finds, in the newest version of the parent family inside the technology, the direct link
        /// to an object of family objFamilyId with the given link type name.
        /// </summary>
        private async Task<ITechObjectsLink?> GetActualLink(int technologyId, int objFamilyId, int parentFamilyId, string linkTypeName, CancellationToken cancellationToken)
        {
            var actualObj = await GetLastObjByFamily(parentFamilyId, technologyId, cancellationToken);
            if (actualObj is null)
            {
                return null;
            }

            // Only direct links of that parent are scanned, and the first match in their order is
            // returned.
            var links = await actualObj.Links.GetAllByDirection(TechObjectsTypesLinkDirection.Direct, cancellationToken);

            foreach (var link in links)
            {
                if (link.Object2.FamilyId == objFamilyId &&
                    link.ObjectsTypesLink.LinkType.Name == linkTypeName)
                {
                    return link;
                }

            }

            return null;
        }

        /// <summary>
        /// Последняя версия семейства, входящая в технологию (или сама технология), либо null.
        /// </summary>
        private async Task<ITechObject?> GetLastObjByFamily(int familyId, int technologyId, CancellationToken cancellationToken)
        {
            // Version ids of the family are walked newest first.
            var versionsIds = await GetSortedListObjectVersions(familyId, cancellationToken);
            versionsIds.Reverse();
            foreach (var versionId in versionsIds)
            {
                // The technology's own version counts without a path lookup; any other version
                // needs a static path from the technology.
                if (versionId == technologyId || (await _Repository.ObjectsStaticLinks.FindObjectsPath(technologyId, versionId, cancellationToken)).Count > 0)
                {
                    return await _Repository.Objects.GetById(versionId, cancellationToken);
                }
            }
            return null;
        }

        /// <summary>
        /// Fills link data for a link and then, depth first, for every child link below its child
        /// object. Only the copies made for the top link are returned; results for children are not
        /// collected.
        /// </summary>
        private async Task<List<ITechObjectsLink?>?> FillDataLinkRecursive(TechTemplatedType technologyTemplatedType, ITechObjectsLink link, CancellationToken cancellationToken)
        {
            var resultCopyLinks = await FillDataLink(technologyTemplatedType, link, cancellationToken);

            var children = await link.Object2.Links.GetAllByDirection(TechObjectsTypesLinkDirection.Child, cancellationToken);

            foreach (var child in children)
            {
                await FillDataLinkRecursive(technologyTemplatedType, child, cancellationToken);
            }

            return resultCopyLinks;
        }

        private async Task<List<ITechObjectsLink?>?> FillDataLink(TechTemplatedType technologyTemplatedType, ITechObjectsLink link, CancellationToken cancellationToken)
        {
            List<ITechObjectsLink?>? copyLinks = null;
            // In a templated technology a link to an external object stores its own id as its
            // original link id.
            if (technologyTemplatedType != TechTemplatedType.NotTemplated && IsExternal(link.Object2))
            {
                await SetOriginalLinkAttributeValue(link, link.Id, cancellationToken);
            }

            // Links in an original technology are marked Original together with their children,
            // and copies are created in the variative technologies.
            if (technologyTemplatedType == TechTemplatedType.Original)
            {
                await SetTemplatedStateChildren(link, TechObjectTemplatedStates.Original, cancellationToken);
                copyLinks = await CreateCopyLinksInVariativeTechnology(link, cancellationToken);
            }

            // Links in a variative technology are marked New; for this type and for NotTemplated
            // the result is null.
            if (technologyTemplatedType == TechTemplatedType.Variative)
            {
                await SetTemplatedStateChildren(link, TechObjectTemplatedStates.New, cancellationToken);
            }

            return copyLinks;
        }


        /// <summary>
        /// Получение идентификатора связки объекта на оригинальные объекты в прототипе.
        /// </summary>
        /// <param name="link">Связка.</param>
        /// <param name="cancellationToken">Объект для отслеживания запросов на отмену.</param>
        private async Task<int?> GetOriginalLinkAttributeValue(ITechObjectsLink link, CancellationToken cancellationToken)
        {
            // A missing attribute, a null value or text that is not an integer gives null; parsing
            // uses the invariant culture.
            int? result = null;
            var attr = await link.Attributes.GetByName(_PROTOTYPE_ORIGINAL_LINK_ATTR, cancellationToken);
            if (attr is not null)
            {
                if (int.TryParse(attr.Value?.ToString() ?? string.Empty, CultureInfo.InvariantCulture, out int originalLinkId))
                {
                    result = originalLinkId;
                }
            }
            return result;
        }

        /// <summary>
        /// Установка идентификатора связки объекта на оригинальные объекты в прототипе.
        /// </summary>
        /// <param name="link">Связка.</param>
        /// <param name="originalLinkId">Идентификатор связки объекта на оригинальные объекты в прототипе.</param>
        /// <param name="cancellationToken">Объект для отслеживания запросов на отмену.</param>
        private async Task SetOriginalLinkAttributeValue(ITechObjectsLink link, int originalLinkId, CancellationToken cancellationToken)
        {
            // A link without this attribute is left unchanged.
            ITechObjectsLinkAttribute? attr = await link.Attributes.GetByName(_PROTOTYPE_ORIGINAL_LINK_ATTR, cancellationToken);
            if (attr is not null)
            {
                // The value is built from the id's text for the attribute's own type.
                var value = ComplexValueFactory.Create(attr.ObjectsTypesLinkAttribute.AttributeType, originalLinkId.ToString());
                await attr.SetValue(value, cancellationToken);

            }
        }

        /// <summary>
        /// Получение сортированного списка версий объекта.
        /// </summary>
        /// <param name="typeId">Идентификатор типа объекта.</param>
        /// <param name="name">Имя обекта.</param>
        /// <param name="cancellationToken">Объект для отслеживания запросов на отмену.</param>
        private async Task<List<GetVersionList2OutputDto>> GetSortedListObjectVersions(int typeId, string name, CancellationToken cancellationToken)
        {
            // A null search result becomes an empty list, so callers get a list even when nothing
            // is found.
            var search = await _Repository.LoodsmanClient.ObjectInfo.GetVersionList2Async(typeId, name, cancellationToken);
            var versionsList = search?.ToList();
            if (versionsList is null)
            {
                versionsList = new List<GetVersionList2OutputDto>();
            }

            // Versions are compared part by part as whole numbers, so "1.2" sorts before "1.10" (2
            // - 10 = -8). A version that is a prefix of another sorts first: "1.2" against "1.2.1"
            // returns -1 at the third part. A part that is not a whole number makes int.Parse
            // throw.
            versionsList.Sort((ver1, ver2) =>
            {
                var verParts1 = ver1.Version.Split('.').Select(int.Parse);
                var verParts2 = ver2.Version.Split('.').Select(int.Parse);
                for (var i = 0; i < Math.Max(verParts1.Count(), verParts2.Count()); i++)
                {
                    // Running past the end of the first version's parts means it is shorter, so it
                    // comes first.
                    if (i > verParts1.Count() - 1)
                        return -1;
                    if (i > verParts2.Count() - 1)
                        return 1;

                    if (verParts1.ElementAt(i) != verParts2.ElementAt(i))
                        return verParts1.ElementAt(i) - verParts2.ElementAt(i);
                }
                // Equal part lists keep no defined order between the two versions.
                return 0;
            });
            return versionsList;
        }

        /// <summary>
        /// Получение сортированного списка версий объекта.
        /// </summary>
        /// <param name="versions">Список версий объекта.</param>
        /// <param name="cancellationToken">Объект для отслеживания запросов на отмену.</param>
        private async Task<List<CheckUniqueNameOutputDto>> GetSortedListObjectVersions(List<CheckUniqueNameOutputDto> versions, CancellationToken cancellationToken)
        {
            // Sorts the given list in place with the same version comparison and returns that same
            // list.
            versions.Sort((ver1, ver2) =>
            {
                var verParts1 = ver1.Version.Split('.').Select(int.Parse);
                var verParts2 = ver2.Version.Split('.').Select(int.Parse);
                for (var i = 0; i < Math.Max(verParts1.Count(), verParts2.Count()); i++)
                {
                    if (i > verParts1.Count() - 1)
                        return -1;
                    if (i > verParts2.Count() - 1)
                        return 1;

                    if (verParts1.ElementAt(i) != verParts2.ElementAt(i))
                        return verParts1.ElementAt(i) - verParts2.ElementAt(i);
                }
                return 0;
            });
            return versions;
        }


    }
}
