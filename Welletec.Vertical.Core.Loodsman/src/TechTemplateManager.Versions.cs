/*
 * Creates new versions of objects inside technology templates, keeps the variative technologies
 * derived from a root technology pointing at those versions, and copies or restores links between
 * prototype and variative structures. CreateVersion is the entry point for versioning. It checks
 * checkout and versioning, hands variative technologies to CreateNewVersionInVariativeTechnology,
 * and for a root technology walks the tree path to each variative technology. There it either
 * repoints an untemplated branch through AddNewOriginalVersionToVariativeTechnology or versions
 * the templated parents. CreateLinkCopyOnVersionCreation is the shared helper that recreates a
 * link and carries over only the attributes marked for copying on version creation. All work goes
 * through the shared _Repository and its Loodsman client.
 */
using Welletec.Vertical.Core.DataTransferObjects;
using Welletec.Vertical.Loodsman;
using Welletec.ComplexValues;
using Welletec.Vertical.Polynom;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Welletec.Vertical.Core.Loodsman
{
    internal partial class TechTemplateManager : ITechTemplateManager
    {
        #region Create

        /// <summary>
        /// Replicates the prototype technology's change groups and change variants onto the version
        /// variantId, and returns the ids of the new groups in the order the prototype's groups
        /// were enumerated. Members are attached only for configuration rows whose VersionId
        /// matches the Object2 id of a link in variativeLinks; other rows are skipped, so a variant
        /// can be created with no members.
        /// </summary>
        private async Task<List<int>> CopyChangeGroups(ITechObject prototypeTechnology, int variantId, List<ITechObjectsLink> variativeLinks, CancellationToken cancellationToken)
        {
            var changeGroupsIds = new List<int>();

            var conf = await _Repository.ObjectsConfigurations.GetChangeVariants(prototypeTechnology, cancellationToken);

            var prototypeConfObjsGroups = conf
                .GroupBy(item => item.ChangeGroupId);

            foreach (var prototypeConfObj in prototypeConfObjsGroups)
            {
                // Type and name come from the first row, since every row in the grouping shares
                // one ChangeGroupId. The group is created with VersionId 0 and is then bound to
                // variantId by the next call.
                var changeGroupId = await _Repository.LoodsmanClient.ObjectConfiguration.NewChangeGroup2Async(new NewChangeGroup2InputDto
                {
                    GroupType = prototypeConfObj?.FirstOrDefault()?.GroupChangeType ?? 0,
                    VersionId = 0,
                    ChangeGroupName = prototypeConfObj?.FirstOrDefault()?.GroupChangeName
                }, cancellationToken);
                changeGroupsIds.Add(changeGroupId);

                await _Repository.LoodsmanClient.ObjectConfiguration.SetChangeGroupForObjAsync(new SetChangeGroupForObjInputDto
                {
                    ChangeGroupId = changeGroupId,
                    IsBasic = prototypeConfObj.FirstOrDefault().IsBasic,
                    VersionId = variantId
                }, cancellationToken);

                // Rows are regrouped per variant. Each subgroup shares a single VariantId, so the
                // Any filter only drops the subgroup with VariantId 0, meaning rows that belong to
                // the group but to no variant.
                var confVariants = prototypeConfObj
                    .GroupBy(item => item.VariantId)
                    .Where(item => item.Any(variant => variant.VariantId != 0));

                foreach (var confVariant in confVariants)
                {
                    var changeVariantId = await _Repository.LoodsmanClient.ObjectConfiguration.NewChangeVariant2Async(new NewChangeVariant2InputDto
                    {
                        ChangeGroupId = changeGroupId,
                        IsBasic = confVariant.FirstOrDefault().IsBasic,
                        ChangeVariantName = confVariant.FirstOrDefault().VariantName,
                        LinkFirstVariantId = 0
                    }, cancellationToken);

                    foreach (var confObjs in confVariant)
                    {
                        // The configuration row is matched to a link by the child object's id.
                        // When several links point to the same child, only the first one is used.
                        var variativeLink = variativeLinks
                            .FirstOrDefault(item => item.Object2.Id == confObjs.VersionId);

                        if (variativeLink != null)
                        {
                            await _Repository.LoodsmanClient.ObjectConfiguration.AddMemberToChangeVariantAsync(new AddMemberToChangeVariantInputDto
                            {
                                ChangeVariantId = changeVariantId,
                                LinkId = variativeLink.Id
                            }, cancellationToken);
                        }
                    }
                }
            }

            return changeGroupsIds;
        }

        /// <summary>
        /// Creates a new version of obj along the link chain links and, for a root technology,
        /// carries that version into every variative technology of technology. The checkout test
        /// lets through objects with CheckoutId 0 or the current context's CheckoutId; any other
        /// checkout throws. Only the VariativeTechnolgy and RootTechnology template types are
        /// accepted.
        /// </summary>
        private async Task<TechObjectCreateVersionResult> CreateVersion(
            ITechObject technology,
            TechTemplatedType templatedType,
            ITechObject obj,
            ITechObjectsLink parentLink,
            IReadOnlyList<ITechObjectsLink> links,
            int versionSegmentIndexToIncrease,
            CancellationToken cancellationToken)
        {
            if (obj.CheckoutId != _Repository.Context.CheckoutId && obj.CheckoutId != 0)
                throw new InvalidOperationException(string.Format(Resources.CantCompleteOperation, Resources.ObjectCantBeChanged));

            if (!obj.Type.IsVersioned)
                throw new InvalidOperationException(string.Format(Resources.CantCompleteOperation, Resources.ObjectIsNotVersioned));

            if (templatedType == TechTemplatedType.VariativeTechnolgy)
            {
                return await CreateNewVersionInVariativeTechnology(technology, obj, parentLink, links, versionSegmentIndexToIncrease, cancellationToken);
            }

            if (templatedType != TechTemplatedType.RootTechnology)
                throw new InvalidOperationException(Resources.FailedToExecuteCreateVersionMethod);

            // The root-level version is created first. If no links come back, there is nothing to
            // re-link in variative technologies, so the plain result is returned.
            var result = await _Repository.Objects.CreateVersion(obj, links, versionSegmentIndexToIncrease, cancellationToken);
            if (result.Links == null || result.Links.Count == 0)
                return result;

            var variativeTechnologies = await GetVariativeTechnologies(technology, cancellationToken);

            // The whole tree under the technology is loaded once and reused to find the path from
            // obj to each variative technology.
            var allNodes = await _Repository.LoodsmanClient.ObjectInfo.GetFullTreeAsync(technology.Id.ToString(), 0, cancellationToken);
            var allNodesList = allNodes.ToList();

            if (allNodesList.Count == 0)
                return result;

            foreach (var variativeTechnology in variativeTechnologies)
            {
                var path = GetTreePath(allNodesList, obj.Id, variativeTechnology.Id);
                if (path == null || path.Count == 0)
                    continue;

                // Data is fetched for every node on the path. If no node is templated, the
                // variative technology still uses the original branch, which only needs to be
                // pointed at the new version.
                var variativeData = await GetObjectsVariativeData(path.Select(item => item.IdChild).ToList(), cancellationToken);
                if (variativeData.All(item => item.TemplatedState == TechObjectTemplatedStates.None))
                {
                    // The link at path index 1 is the one handed on to be repointed. The new
                    // object is the Object2 of the last link returned by the repository, the
                    // deepest newly created version.
                    var variativeLink = await _Repository.ObjectsLinks.GetById(path[1].IdLink, cancellationToken);
                    if (variativeLink != null)
                    {
                        var newObject = result.Links[result.Links.Count - 1].Object2;

                        // First throws if the tree has no direct link from the technology to this
                        // variative technology.
                        var linkToTemplate = allNodesList.First(item => item.IdParent == technology.Id && item.IdChild == variativeTechnology.Id);

                        await AddNewOriginalVersionToVariativeTechnology(result.InitialObject, variativeTechnology, linkToTemplate.IdLink, newObject, variativeLink, versionSegmentIndexToIncrease, cancellationToken);
                    }
                }
                else
                {
                    // Here templated parents on the path must be versioned themselves. The loop
                    // collects links at positions marked TemplateVersion and takes the new and old
                    // child from the chain position just before the first such hit. For example,
                    // with three links and a hit only at i = 2, newChild is
                    // result.Links[1].Object2 and oldChild is links[1].Object2. If links is null,
                    // the comparison is false and the loop does not run.
                    var variativeLinks = new List<ITechObjectsLink>();

                    ITechObject newChild = null, oldChild = null;
                    for (int i = 1; i < links?.Count; i++)
                    {
                        if (variativeData[i].TemplatedState == TechObjectTemplatedStates.TemplateVersion)
                        {
                            var variativeLink = await _Repository.ObjectsLinks.GetById(path[i].IdLink, cancellationToken);

                            if (variativeLink != null)
                            {
                                variativeLinks.Add(variativeLink);

                                if (newChild == null) newChild = result.Links?[i - 1].Object2;

                                if (oldChild == null) oldChild = links?[i - 1].Object2;
                            }
                        }
                    }

                    if (variativeLinks.Count > 0)
                    {
                        // The child of the first collected link is versioned along the collected
                        // links. FilterLinksToCreateNewParent trims those links to the leading run
                        // whose parents can be changed.
                        var variativeResult = await _Repository.Objects.CreateVersion(variativeLinks[0].Object2, FilterLinksToCreateNewParent(variativeLinks), versionSegmentIndexToIncrease, cancellationToken);

                        // The new variative version gets a copy of the first returned link,
                        // pointing at the new child. Its outgoing links to the old child are then
                        // deleted, so that only the new version is referenced from it.
                        await CreateLinkCopyOnVersionCreation(result.Links[0], variativeResult.TargetObject, newChild, cancellationToken);

                        var oldChildLinks = await _Repository.ObjectsLinks.GetObjectsLinks(variativeResult.TargetObject, oldChild, TechObjectsTypesLinkDirection.Outgoing, cancellationToken);
                        if (oldChildLinks.Any())
                        {
                            await _Repository.ObjectsLinks.DeleteByIds(oldChildLinks.Select(item => item.Id).ToList(), cancellationToken);
                        }

                        // Finally, the first collected link is moved onto the new variative
                        // version.
                        await _Repository.LoodsmanClient.EditObject.MoveLinkToVersionAsync(new MoveLinkToVersionDto
                        {
                            LinkId = variativeLinks[0].Id,
                            VersionId = variativeResult.TargetObject.Id
                        }, cancellationToken);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Versions an object inside a variative technology when the template states allow it. The
        /// technology object itself is versioned directly. With no chain, the state of the parent
        /// link decides. With a chain, every linked object other than the technology must be
        /// ChangedVersion or TemplateVersion; a chain left empty by that filter also passes, since
        /// All is true for no items. Any other case throws CantCreateVersionOriginalObject.
        /// </summary>
        private async Task<TechObjectCreateVersionResult> CreateNewVersionInVariativeTechnology(
            ITechObject technology,
            ITechObject obj,
            ITechObjectsLink parentLink,
            IReadOnlyList<ITechObjectsLink> links,
            int versionSegmentIndexToIncrease,
            CancellationToken cancellationToken)
        {
            if (obj.Id == technology.Id)
            {
                return await _Repository.Objects.CreateVersion(obj, links, versionSegmentIndexToIncrease, cancellationToken);
            }

            if (parentLink == null)
                throw new InvalidOperationException(Resources.FailedToGetTemplatedState);

            var allowedTemplatedStates = new HashSet<TechObjectTemplatedStates>
            {
                TechObjectTemplatedStates.ChangedVersion,
                TechObjectTemplatedStates.TemplateVersion
            };

            if (links == null || links.Count == 0)
            {
                var parentState = await GetObjectTemplatedState(parentLink, cancellationToken);
                if (allowedTemplatedStates.Contains(parentState))
                {
                    return await _Repository.Objects.CreateVersion(obj, null, versionSegmentIndexToIncrease, cancellationToken);
                }

                throw new InvalidOperationException(string.Format(Resources.CantCompleteOperation, Resources.CantCreateVersionOriginalObject));
            }

            var objectsTemplatedStates = await GetObjectsTemplatedStates(links
                .Where(item => item.Object2.Id != technology.Id)
                .ToList(), cancellationToken);

            var result = objectsTemplatedStates.Values.All(item => allowedTemplatedStates.Contains(item));
            if (result)
            {
                return await _Repository.Objects.CreateVersion(obj, links, versionSegmentIndexToIncrease, cancellationToken);
            }

            throw new InvalidOperationException(string.Format(Resources.CantCompleteOperation, Resources.CantCreateVersionOriginalObject));
        }

        /// <summary>
        /// Points a variative technology at newObject, the new version of the object reached by
        /// link. When the variative technology's access level is above ReadWrite, it is not
        /// versioned and link itself is moved to newObject. Otherwise a new version of the
        /// variative technology is created, and its connection from the template technology is
        /// moved or recreated. Then its link to the old object is repointed, or a copy of link
        /// toward newObject is created.
        /// </summary>
        private async Task AddNewOriginalVersionToVariativeTechnology(
            ITechObject templateTechnology,
            ITechObject variativeTechnology,
            int linkIdToTemplate,
            ITechObject newObject,
            ITechObjectsLink link,
            int versionSegmentIndexToIncrease,
            CancellationToken cancellationToken)
        {
            if (variativeTechnology.AccessLevel > TechObjectAccessLevel.ReadWrite)
            {
                await _Repository.LoodsmanClient.EditObject.MoveLinkToVersionAsync(new MoveLinkToVersionDto
                {
                    LinkId = link.Id,
                    VersionId = newObject.Id
                }, cancellationToken);

                return;
            }

            var newVariativeTechnology = await variativeTechnology.CreateVersion(versionSegmentIndexToIncrease, cancellationToken);

            // Only the first link from the template technology to the old variative version is
            // moved. If there is none, the link found in the tree by linkIdToTemplate is copied
            // onto the new variative version instead.
            var originalLinks = await _Repository.ObjectsLinks.GetObjectsLinks(templateTechnology, variativeTechnology, TechObjectsTypesLinkDirection.Outgoing, cancellationToken);
            var originalLink = originalLinks.FirstOrDefault();
            if (originalLink != null)
            {
                await _Repository.LoodsmanClient.EditObject.MoveLinkToVersionAsync(new MoveLinkToVersionDto
                {
                    LinkId = originalLink.Id,
                    VersionId = newVariativeTechnology.Id
                }, cancellationToken);
            }

            else
            {
                var linkToTemplate = await _Repository.ObjectsLinks.GetById(linkIdToTemplate, cancellationToken);
                if (linkToTemplate != null)
                {
                    await CreateLinkCopyOnVersionCreation(linkToTemplate, templateTechnology, newVariativeTechnology, cancellationToken);
                }
            }

            ITechObjectsLink newVariativeToOldObjectLink = null;

            // The new variative version's outgoing links to the old object are searched, and a
            // single hit is the one to move. With zero or several hits, only an external object
            // can be resolved, through its stored original link id. Otherwise no link is chosen
            // and the fallback copy below is created.
            var links = await _Repository.ObjectsLinks.GetObjectsLinks(newVariativeTechnology, link.Object2, TechObjectsTypesLinkDirection.Outgoing, cancellationToken);
            if (links != null)
            {
                if (links.Count == 1)
                {
                    newVariativeToOldObjectLink = links[0];
                }
                else
                {
                    if (IsExternal(link.Object2))
                    {
                        var variativeToOldObjectLinkId = await GetLinkIdByOriginalLinkId(newVariativeTechnology.Id, link.Object2.Id, link.Id, cancellationToken);
                        if (variativeToOldObjectLinkId.HasValue)
                        {
                            newVariativeToOldObjectLink = links.FirstOrDefault(item => item.Id == variativeToOldObjectLinkId);
                        }
                    }
                }
            }

            if (newVariativeToOldObjectLink != null)
            {
                await _Repository.LoodsmanClient.EditObject.MoveLinkToVersionAsync(new MoveLinkToVersionDto
                {
                    LinkId = newVariativeToOldObjectLink.Id,
                    VersionId = newObject.Id
                }, cancellationToken);
            }
            else
            {
                await CreateLinkCopyOnVersionCreation(link, newVariativeTechnology, newObject, cancellationToken);
            }
        }

        /// <summary>
        /// Creates a link from object1 to object2 with copyLink's link type and copies selected
        /// attribute values from copyLink. Attributes with Id -1 are excluded, and if none remain
        /// the bare link is returned.
        /// </summary>
        private async Task<ITechObjectsLink> CreateLinkCopyOnVersionCreation(ITechObjectsLink copyLink, ITechObject object1, ITechObject object2, CancellationToken cancellationToken)
        {
            var newLink = await object1.Links.Create(object2, copyLink.ObjectsTypesLink.LinkType, cancellationToken);

            var attributes = (await copyLink.Attributes.GetAll(cancellationToken))
                .Where(item => item.Id != -1)
                .ToList();

            if (attributes?.Count == 0)
                return newLink;

            // The attribute definitions for the two object types and the link type decide what
            // carries over. Only definitions with OnCreateVersion == 1 are kept, matched against
            // each attribute type's ExternalId. If no definitions are returned (null), every
            // remaining attribute is copied; an empty list copies none.
            var attributesTypes = await _Repository.LoodsmanClient.MetadataCustom.GetTypesLinkAttributesByIdsAsync(
                object1.Type.ExternalId,
                object2.Type.ExternalId,
                copyLink.ObjectsTypesLink.LinkType.ExternalId,
                cancellationToken);

            var copyAttrs = attributesTypes?
                .Where(item => item.OnCreateVersion == 1)
                .Select(item => item.Id)
                .ToList();

            if (copyAttrs != null)
            {
                attributes = attributes?.Where(item => copyAttrs.Contains(item.ObjectsTypesLinkAttribute.AttributeType.ExternalId)).ToList();
            }

            if (attributes?.Count > 0)
            {
                await newLink.CopyAttributesValues(attributes, cancellationToken);
            }

            return newLink;
        }

        /// <summary>
        /// Returns the leading run of links whose parent objects can be versioned here. The scan
        /// stops at the first Object1 whose access is above ReadWrite, that is checked out in
        /// another checkout, or whose type the repository cannot create. Later links are dropped
        /// even if they would pass. For example, if the second of three parents is checked out
        /// elsewhere, only the first link is returned.
        /// </summary>
        private IReadOnlyList<ITechObjectsLink> FilterLinksToCreateNewParent(IReadOnlyList<ITechObjectsLink> links)
        {
            var result = new List<ITechObjectsLink>();

            foreach (var link in links)
            {
                var targetObject = link.Object1;
                if (targetObject.AccessLevel > TechObjectAccessLevel.ReadWrite)
                    break;

                if (targetObject.CheckoutId != _Repository.Context.CheckoutId && targetObject.CheckoutId != 0)
                    break;

                if (!_Repository.Objects.CanCreate(targetObject.Type))
                    break;

                result.Add(link);
            }

            return result;
        }

        #endregion

        #region LinkManipulation

        /// <summary>
        /// Copies a prototype link under every variative counterpart of its parent: the variative
        /// technologies when the parent is a common technology, and the changed objects otherwise.
        /// Returns null rather than an empty list when there are no counterparts. Copies the
        /// repository could not create are left out.
        /// </summary>
        private async Task<List<ITechObjectsLink>> CreateCopyLinksInVariativeTechnology(ITechObjectsLink prototypeLink, CancellationToken cancellationToken)
        {
            var prototypeParent = prototypeLink.Object1;
            var childObject = prototypeLink.Object2;

            var variativeParents = prototypeParent.IsInstanceOf(_COMMON_TECHNOLOGY_TYPE)
                ? await GetVariativeTechnologies(prototypeParent, cancellationToken)
                : await GetChangedObjects(prototypeParent, cancellationToken);

            if (!variativeParents.Any())
                return null;

            var result = new List<ITechObjectsLink>();

            foreach (var parent in variativeParents)
            {
                var variativeLink = await _Repository.ObjectsLinks.CreateCopy(prototypeLink, parent, childObject, cancellationToken);
                if (variativeLink != null)
                {
                    result.Add(variativeLink);

                    // When the prototype carries an original-link value, the copy receives the
                    // same value and its children are set to no templated state.
                    var originalLinkAttributeValue = await GetOriginalLinkAttributeValue(prototypeLink, cancellationToken);
                    if (originalLinkAttributeValue.HasValue)
                    {
                        await SetOriginalLinkAttributeValue(variativeLink, originalLinkAttributeValue.Value, cancellationToken);
                        await SetTemplatedStateChildren(variativeLink, TechObjectTemplatedStates.None, cancellationToken);
                    }

                    // Every created copy records the prototype link's id as OriginalLinkId in its
                    // variative data.
                    var newVariativeLinkVariativeData = new TechObjectsLinkVariativeDataDto { OriginalLinkId = prototypeLink.Id };
                    await SetObjectsLinkVariativeData(variativeLink, new TechObjectsLinkVariativeData(newVariativeLinkVariativeData), cancellationToken);
                }
            }

            return result;
        }

        /// <summary>
        /// Recreates, inside a variative technology, the actual link to an external object and
        /// re-parents it under its changed parent. It needs the original link id stored on link and
        /// a non-null actual link (Item1) from GetTechnologiesActualLinksExternal; Item2, if
        /// present, is the changed link to be replaced. Every missing piece throws
        /// InvalidOperationException with its own message.
        /// </summary>
        private async Task<ITechObjectsLink> RestoreExternalObjectInVariativeTechnology(ITechObjectsLink link, ITechObject variativeTechnology, CancellationToken cancellationToken)
        {
            var originalLinkId = await GetOriginalLinkAttributeValue(link, cancellationToken);
            if (originalLinkId == null)
                throw new InvalidOperationException(Resources.NotFoundOriginalLinkForRestoreObject);

            var actualLinks = await GetTechnologiesActualLinksExternal(link, variativeTechnology, cancellationToken);

            if (actualLinks?.Item1 == null)
                throw new InvalidOperationException(Resources.NotFoundActualVersionOfOriginalObject);

            var actualLink = actualLinks.Item1;
            var actualObject = actualLink.Object2;

            var actualParent = actualLink.Object1;

            var changeLink = actualLinks.Item2;
            // Without a changed link, the parent is looked up from the actual parent. A lookup
            // that throws and a lookup that returns null both surface as
            // NotFoundActualVersionOfChangedParentObject.
            var changeParent = changeLink?.Object1;
            if (changeParent == null)
            {
                try
                {
                    changeParent = await FindActualChangedNotExternalObjectByOriginalObject(actualParent, variativeTechnology, cancellationToken);
                }
                catch (InvalidOperationException)
                {
                    throw new InvalidOperationException(Resources.NotFoundActualVersionOfChangedParentObject);
                }
                if (changeParent == null)
                    throw new InvalidOperationException(Resources.NotFoundActualVersionOfChangedParentObject);
            }

            // The actual link is copied under the changed parent, and the copy keeps the original
            // link id. Its children are reset to no templated state.
            var restoreLink = await _Repository.ObjectsLinks.CreateCopy(actualLink, changeParent, actualObject, cancellationToken);
            if (restoreLink == null)
                throw new InvalidOperationException(Resources.CouldNotCreateCopyOriginalLink);

            await SetOriginalLinkAttributeValue(restoreLink, originalLinkId.Value, cancellationToken);
            await SetTemplatedStateChildren(restoreLink, TechObjectTemplatedStates.None, cancellationToken);

            // The changed link is deleted only after the restored copy exists. Its id is then also
            // removed from the changed-children data kept on the parent.
            if (changeLink != null)
            {
                await _Repository.ObjectsLinks.DeleteById(changeLink.Id, cancellationToken);

                await RemoveChangedChildrenData(changeParent, [changeLink.Id], cancellationToken);
            }

            return restoreLink;
        }

        #endregion
    }
}
