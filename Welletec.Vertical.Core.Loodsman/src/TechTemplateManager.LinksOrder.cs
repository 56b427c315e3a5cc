/*
 * Keeps the position numbering of technology links consistent when a link is moved or a variative
 * prototype is renumbered, and provides helpers for walking parent–child edge lists and reading
 * templated states. ChangeLinkOrder moves one link through ITechObjectsLink.ChangeOrder. For
 * regular technologies it then copies each resulting position onto the matching links of related
 * parent objects and writes them in one repository batch. RenumerateLink renumbers a prototype's
 * children, then copies the position attribute and numerator-driven attributes from the prototype
 * link onto variative links that point at the same child. The private static helpers work only on
 * in-memory lists of GetFullTreeOutputDto edges, where IdParent and IdChild give each edge's ends.
 */
using Welletec.ComplexValues;
using Welletec.Vertical.Loodsman;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace Welletec.Vertical.Core.Loodsman
{
    /// <summary>
    /// Предоставляет класс-менеджер по работе с шаблонами технологий.
    /// </summary>
    internal partial class TechTemplateManager : ITechTemplateManager
    {
        /// <summary>
        /// Изменяет позицию (порядок) состава в технологии.
        /// </summary>
        /// <param name="link">Состав технологии, порядок которого необходимо поменять.</param>
        /// <param name="targetLinkId">
        /// Id состава технологии, на позицию которого следует переместить указанный состав.<br />
        /// Если <see langword="null" /> - <paramref name="link"/> будет перемещен наверх.
        /// </param>
        /// <param name="technologyType">Тип технологии: обычная или вариативная.</param>
        /// <param name="cancellationToken">Объект, обеспечивающий перенос информации об отмене операции.</param>
        /// <returns>Список составов, позиция которых была изменена из-за перемещения связи.</returns>
        public async Task<IReadOnlyList<Tuple<ITechObjectsLink, int>>> ChangeLinkOrder(ITechObjectsLink link, int? targetLinkId, TechTemplatedType technologyType,
                                                                                      CancellationToken cancellationToken)
        {
            // The position attribute is read first because its variant options drive both the
            // variative guard below and the choice, in the regular branch, of whether child
            // objects are renumbered too; a link without it cannot be reordered.
            var curLinkAttribute = await link.Attributes.GetByName(_POSITION_CONTROL_LINK_ATTR, cancellationToken);
            if (curLinkAttribute == null)
                throw new InvalidOperationException(Resources.NotFoundLinkAttribute);


            if (technologyType == TechTemplatedType.Variative)
            {
                // A variative technology is only reordered when GetObjectTemplatedState reports
                // Default for the link and the position attribute is marked changeable in the
                // variant; otherwise an exception is thrown before anything moves.
                if (await GetObjectTemplatedState(link, cancellationToken) != TechObjectTemplatedStates.Default)
                    throw new InvalidOperationException(Resources.ObjectCantBeChanged);
                if (curLinkAttribute?.ObjectsTypesLinkAttribute.VariativeTechnologyOptions.Variant.CanChange != true)
                    throw new InvalidOperationException(Resources.LinkAttributeCantBeChanged);
            }


            var result = new List<Tuple<ITechObjectsLink, int>>();

            // ChangeOrder yields each link whose position shifted, paired with its new position;
            // for a variative technology these pairs are returned as they are, with no propagation
            // and no batch write.
            result.AddRange(await link.ChangeOrder(targetLinkId, cancellationToken));
            if (technologyType == TechTemplatedType.Regular)
            {
                var newAttributes = new List<(ITechObjectsLinkAttribute Attribute, ComplexValue value)>();

                IReadOnlyList<ITechObject?> parents;
                // The parent's type decides which related objects receive the new order: objects
                // of the common technology type use their variative technologies, and other
                // objects use GetChangedObjects.
                if (link.Object1.IsInstanceOf(_COMMON_TECHNOLOGY_TYPE))
                    parents = await GetVariativeTechnologies(link.Object1, cancellationToken);
                else
                    parents = await GetChangedObjects(link.Object1, cancellationToken);

                // The loop below appends to result, so it iterates this snapshot instead.
                // Enumerating result while adding to it would throw InvalidOperationException, and
                // the snapshot also keeps propagated entries from being propagated again.
                var changedLinks = new List<Tuple<ITechObjectsLink, int>>();
                changedLinks.AddRange(result);

                foreach (var singleParent in (from ITechObject? parent in parents where parent != null select parent))
                {
                    if (singleParent != null)
                    {
                        foreach (var changedLinkTechObj in changedLinks)
                        {
                            // When the moved link has a link type, only the parent's child links
                            // with that type name are searched; otherwise all of the parent's
                            // child links are searched.
                            var sourceLinks = changedLinkTechObj.Item1.ObjectsTypesLink != null
                                ? await singleParent.Links.Find(changedLinkTechObj.Item1.ObjectsTypesLink?.LinkType.Name ?? string.Empty, TechObjectsTypesLinkDirection.ToChildren, cancellationToken)
                                : await singleParent.Links.GetAllByDirection(TechObjectsTypesLinkDirection.ToChildren, cancellationToken);

                            // The parent's counterpart is the link pointing at the same child
                            // object, matched by Object2.Id; a parent without such a link is
                            // skipped for this entry.
                            var element = sourceLinks.FirstOrDefault(item => item.Object2.Id == changedLinkTechObj.Item1.Object2.Id);
                            if (element != null)
                            {
                                var positionAttr = await element.Attributes.GetByName(_POSITION_CONTROL_LINK_ATTR, cancellationToken);
                                if (positionAttr == null)
                                    throw new InvalidOperationException(Resources.NotFoundLinkAttribute);

                                // A fresh value of the attribute's declared type receives the new
                                // position, and the cast requires that type to be an integer
                                // value. Example: if ChangeOrder returned (linkA, 3), the parent's
                                // link to linkA's child gets position 3, and that link with 3 is
                                // added to result.
                                var value = ComplexValueFactory.CreateByType(positionAttr.ObjectsTypesLinkAttribute.AttributeType.ValueType);
                                ((IntegerValue)value).Value = changedLinkTechObj.Item2;
                                newAttributes.Add((positionAttr, value));

                                result.Add(new Tuple<ITechObjectsLink, int>(positionAttr.Link, changedLinkTechObj.Item2));
                            }

                            // When the position is not changeable in the variant, the objects
                            // GetChangedObjects returns for the moved link's child are also looked
                            // up among the same parent's links and given the same position number.
                            if (changedLinkTechObj.Item1.ObjectsTypesLink != null && curLinkAttribute?.ObjectsTypesLinkAttribute.VariativeTechnologyOptions.Variant.CanChange == false)
                            {
                                foreach (var singleChild in await GetChangedObjects(changedLinkTechObj.Item1.Object2, cancellationToken))
                                {
                                    if (singleChild != null)
                                    {
                                        element = sourceLinks.FirstOrDefault(item => item.Object2.Id == singleChild.Id);
                                        if (element != null)
                                        {
                                            var positionAttr = await element.Attributes.GetByName(_POSITION_CONTROL_LINK_ATTR, cancellationToken);
                                            if (positionAttr == null)
                                                throw new InvalidOperationException(Resources.NotFoundLinkAttribute);

                                            var value = ComplexValueFactory.CreateByType(positionAttr.ObjectsTypesLinkAttribute.AttributeType.ValueType);
                                            ((IntegerValue)value).Value = changedLinkTechObj.Item2;
                                            newAttributes.Add((positionAttr, value));

                                            result.Add(new Tuple<ITechObjectsLink, int>(positionAttr.Link, changedLinkTechObj.Item2));
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // All collected values are written in a single batch after the loops, so an
                // exception thrown by an earlier lookup stops any of the propagated positions from
                // being stored.
                await _Repository.BatchOperations.UpdateLinksAttributes(newAttributes, cancellationToken);
            }
            return result;
        }

        /// <summary>
        /// Выполняет нумерацию составов в выбранной вариативной проводке в соответствии с типом объекта.
        /// </summary>
        /// <param name="prototypeParent">Прототип вариативного объекта источника.</param>
        /// <param name="prototypeLink">Прототип состава тхн. объекта.</param>
        /// <param name="variativeLinks">Список вариативных составов тхн. объекта, доступных для уставновки.</param>
        /// <param name="filter">Фильтр по п/ф составам.</param>
        /// <param name="cancellationToken">Объект, обеспечивающий перенос информации об отмене операции.</param>
        public async Task RenumerateLink(ITechObject prototypeParent, ITechObjectsLink prototypeLink, List<ITechObjectsLink>? variativeLinks, string filter,
                                        CancellationToken cancellationToken)
        {
            // Renumbering runs first, even when there are no variative links to update, so the
            // prototype attribute values read later are taken after it.
            await prototypeParent.RenumerateChildren(filter, cancellationToken);

            if (variativeLinks == null || !variativeLinks.Any())
                return;

            var onlyAttributes = new List<ITechAttributeType>();
            // The attribute set starts with the position attribute type, if the model defines it,
            // and is then extended with the attributes of applicable numerator parameters.
            var positionAttrType = _Repository.Model.AttributesTypes.GetByName(_POSITION_CONTROL_LINK_ATTR);
            if (positionAttrType != null)
                onlyAttributes.Add(positionAttrType);

            foreach (var numerator in _Repository.Model.Numerators.GetSuitableNumerators(prototypeParent.Type))
            {
                // A numerator parameter applies when one of its child types is a base of the
                // prototype link's child type and its link types include the prototype's link type
                // name; attributes are deduplicated by Id.
                foreach (var item in numerator.Parameters.Where(item => item.Children.Any(child => prototypeLink.Object2.Type.IsDerivedFrom(child)) && item.LinkTypes.Contains(prototypeLink.ObjectsTypesLink.LinkType.Name)))
                {
                    if (!onlyAttributes.Select(item => item.Id).Contains(item.Attribute.Id))
                        onlyAttributes.Add(item.Attribute);
                }
            }

            if (!onlyAttributes.Any())
                return;

            // Only variative links with the same link type and the same child object as the
            // prototype receive its values. The query is deferred, so it is re-evaluated each time
            // links is enumerated.
            var links = variativeLinks?.Where(item => item.ObjectsTypesLink.LinkType.Id == prototypeLink.ObjectsTypesLink.LinkType.Id &&
                                                      item.Object2.Id == prototypeLink.Object2.Id);

            if (links == null || !links.Any())
                return;

            // The prototype link is read in the same batch as the targets, which yields both the
            // source values and the existing target attributes at once.
            var linksWithPrototype = links.ToList();
            linksWithPrototype.Add(prototypeLink);

            var allAttributes = await _Repository.BatchOperations.GetLinksAttributesValues(linksWithPrototype, onlyAttributes, cancellationToken);
            if (allAttributes == null)
                return;

            // Each prototype attribute value is copied to each matching link, matched by attribute
            // type name, so two attributes and three links give six pairs to write.
            var prototypeAttributes = allAttributes.Where(item => item.Link.Id == prototypeLink.Id);
            var newAttributes = new List<(ITechObjectsLinkAttribute, ComplexValue)>();
            foreach (var prototypeAttr in prototypeAttributes)
            {
                foreach (var link in links)
                {
                    var attribute = allAttributes.Where(item => item.Link.Id == link.Id)
                                               .FirstOrDefault(item => item.ObjectsTypesLinkAttribute.AttributeType.Name == prototypeAttr.ObjectsTypesLinkAttribute.AttributeType.Name);
                    // A target link that lacks the attribute gets a new in-memory attribute with
                    // Id -1 bound to it; the cast requires the link to be a TechObjectsLink
                    // instance.
                    if (attribute == null)
                    {
                        attribute = new TechObjectsLinkAttribute(new TechObjectsLinkAttributeDto()
                        {
                            Id = -1,
                            AttributeTypeId = prototypeAttr.ObjectsTypesLinkAttribute.AttributeType.Id,
                            ValueType = prototypeAttr.ObjectsTypesLinkAttribute.AttributeType.ValueType
                        }, (TechObjectsLink)link);
                    }

                    newAttributes.Add((attribute, prototypeAttr.Value));
                }
            }

            await _Repository.BatchOperations.UpdateLinksAttributes(newAttributes, cancellationToken);
        }

        /// <summary>
        /// Removes every pair with the given key in place and reports whether any was removed. For
        /// [(1,5),(2,6),(1,7)] and key 1 the list becomes [(2,6)] and the result is true; for key 3
        /// the list is untouched and the result is false.
        /// </summary>
        private static bool DeleteDataInListByKey(List<KeyValuePair<int, int>> targetList, int key)
        {
            // A shorter list of remaining pairs means at least one pair with the key was found.
            var remaining = targetList.Where(pair => pair.Key != key).ToList();

            if (remaining.Count < targetList.Count)
            {
                // Clearing and refilling keeps the caller's list instance, so the removal is
                // visible through the reference passed in.
                targetList.Clear();
                targetList.AddRange(remaining);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Searches breadth-first upward from targetId for a top-down chain of edges that ends at
        /// targetId and begins at the edge whose child is initialId. Edges are indexed by child,
        /// and each queue entry holds the current ancestor plus the edges climbed so far, nearest
        /// first. Example: with edges 1→2 and 2→3, targetId 3 and initialId 2, it climbs 3, 2, 1
        /// and returns [1→2, 2→3]. It returns null when the queue empties without a match.
        /// </summary>
        private static IReadOnlyList<GetFullTreeOutputDto>? GetTreePath(List<GetFullTreeOutputDto> tree, int targetId, int initialId)
        {
            var childNodes = new Dictionary<int, List<GetFullTreeOutputDto>>();
            foreach (var node in tree)
            {
                if (!childNodes.ContainsKey(node.IdChild))
                {
                    childNodes[node.IdChild] = new List<GetFullTreeOutputDto>();
                }
                childNodes[node.IdChild].Add(node);
            }

            var queue = new Queue<(int Id, List<GetFullTreeOutputDto> Path)>();
            queue.Enqueue((targetId, new List<GetFullTreeOutputDto>()));

            while (queue.Count > 0)
            {

                var (currentId, currentPath) = queue.Dequeue();
                // The ids on the climbed path are the current node plus the parent of every edge
                // taken, so the check below tells whether initialId has been reached.
                var childrenIds = new HashSet<int>()
                {
                    currentId
                };

                foreach (var child in currentPath)
                {
                    childrenIds.Add(child.IdParent);
                }

                if (childrenIds.Contains(initialId))
                {
                    var reversePath = new List<GetFullTreeOutputDto>(currentPath);
                    // Reversing puts the path in top-down order, and the first edge whose child is
                    // initialId is where the returned chain begins; if no edge matches yet, the
                    // search keeps climbing.
                    reversePath.Reverse();

                    for (var i = 0; i < reversePath.Count; i++)
                    {
                        if (reversePath[i].IdChild == initialId)
                        {
                            return reversePath.Skip(i).ToList();
                        }
                    }
                }

                if (childNodes.TryGetValue(currentId, out var child2))
                {
                    foreach (var node in child2)
                    {
                        var newPath = new List<GetFullTreeOutputDto>(currentPath) { node };
                        // Each parent edge of the current node starts a new branch with its own
                        // copy of the path, so branches never share lists.
                        queue.Enqueue((node.IdParent, newPath));
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Collects, for each root id, every edge below it, level by level. Edges are grouped by
        /// parent: the root's own edges form the first level, and each next level holds the edges
        /// leaving the distinct children of the previous one. Example: with edges 1→2, 1→4 and 2→3
        /// and root 1, the result is {1: [1→2, 1→4, 2→3]}. Roots without child edges and repeated
        /// root ids add no entry.
        /// </summary>
        private static Dictionary<int, List<GetFullTreeOutputDto>> GetDictionaryTreeByRootIds(IEnumerable<GetFullTreeOutputDto> tree, IEnumerable<int> rootIds)
        {

            var childNodes = tree.GroupBy(node => node.IdParent)
                                 .ToDictionary(group => group.Key, group => group.ToList());

            var result = new Dictionary<int, List<GetFullTreeOutputDto>>();

            foreach (var rootId in rootIds)
            {
                var rootNodes = new List<GetFullTreeOutputDto>();
                if (childNodes.ContainsKey(rootId))
                {
                    rootNodes.AddRange(childNodes[rootId]);
                }

                var treePath = new List<GetFullTreeOutputDto>();

                while (rootNodes.Any())
                {
                    // Distinct stops a child that is reached by several edges in one level from
                    // having its edges added more than once for the next level.
                    var childs = rootNodes.Select(node => node.IdChild).Distinct();
                    treePath.AddRange(rootNodes);
                    rootNodes = new List<GetFullTreeOutputDto>();
                    foreach (var child in childs.Where(childNodes.ContainsKey))
                    {
                        rootNodes.AddRange(childNodes[child]);
                    }
                }

                if (treePath.Any() && !result.ContainsKey(rootId))
                {
                    result.Add(rootId, treePath);
                }
            }

            return result;
        }

        /// <summary>
        /// Maps link ids to the templated state of their child objects, loading variative data for
        /// both ends of all links in one call. Internal children take their state straight from
        /// that data and are left out when no data is found. Links to external children are
        /// resolved by GetPreviousTemplatedStateExternalObject from their parent objects' data.
        /// Entries are added with Dictionary.Add, so a link id that appears twice throws
        /// ArgumentException.
        /// </summary>
        private async Task<Dictionary<int, TechObjectTemplatedStates>> GetObjectsTemplatedStates(List<ITechObjectsLink> links, CancellationToken cancellationToken)
        {
            var result = new Dictionary<int, TechObjectTemplatedStates>();

            // Empty input returns an empty map without querying the data.
            if (!links.Any())
                return result;

            var ids = links.SelectMany(link => new[] { link.Object1.Id, link.Object2.Id })
                         .ToList(); // внутренние и внешние объекты
            var dict = await GetDictionaryObjectsVariativeData(ids.Distinct().ToList(), cancellationToken);

            foreach (var link in links.Where(link => !IsExternal(link.Object2)))
            {
                var data = dict.GetValueOrDefault(link.Object2.Id);
                if (data != null)
                {
                    result.Add(link.Id, data.TemplatedState);
                }
            }

            var extLinks = links.Where(link => IsExternal(link.Object2));
            if (!extLinks.Any())
                return result;
            // Only the data entries of the external links' parent objects are passed on.
            var data1 = dict.Where(data => extLinks.Select(link => link.Object1.Id).Contains(data.Key));

            var extResult = await GetPreviousTemplatedStateExternalObject(extLinks.ToList(), data1.ToDictionary(), cancellationToken);
            foreach (var item in extResult)
            {
                result.Add(item.Key, item.Value);
            }

            return result;
        }
    }
}
