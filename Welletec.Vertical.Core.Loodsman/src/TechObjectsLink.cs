/*
 * Represents one link between two tech objects and carries out edits on it through the
 * repository's Loodsman client and batch operations. The constructor stores the repository, hands
 * the instance to the model's constant filler, and then builds attribute and entry sources that
 * take the link as owner. Ordering works on a position attribute whose type name comes from the
 * TechConstant field. ChangeOrder reads every downward link of Object1, shifts positions to make
 * room and then renumbers, while SetOrder writes a single position. Public members are repeated as
 * explicit interface implementations that forward to them, and ChangeQuantity is reachable only
 * through the interface.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Welletec.ComplexValues;
using Welletec.Vertical.Core;
using Welletec.Vertical.Loodsman;

namespace Welletec.Vertical.Core.Loodsman
{
    internal class TechObjectsLink : ITechObjectsLink
	{
        /// <summary>
        /// Name of the position attribute type looked up by ChangeOrder and SetOrder; the
        /// constructor passes the instance to FillConstantFieldsValues before any other use.
        /// </summary>
        [TechConstant]
        private readonly string _POSITION_CONTROL_LINK_ATTR = string.Empty;

        public TechObjectsLink(int id, ITechObject object1, ITechObject object2, ITechObjectsTypesLink typesLink, bool isExternal, double? quantity, TechDataRepository repository)
        {
            // Repository is assigned before FillConstantFieldsValues because that call is reached
            // through Repository.Model; swapping the two lines would dereference a null property.
            Repository = repository;
            Repository.Model.Constants.FillConstantFieldsValues(this);
            Id = id;
            ObjectsTypesLink = typesLink;
            Object1 = object1;
            Object2 = object2;
            Attributes = new TechObjectsLinkAttributesSource(this);
            Entries = new TechObjectLinkEntriesSource(this);
            IsExternal = isExternal;
            Quantity = quantity;
		}

        public TechDataRepository Repository { get; }

        public int Id { get; }

        public ITechObjectsTypesLink ObjectsTypesLink { get; }
        public ITechObject Object1 { get; }
        public ITechObject Object2 { get; }

		public TechObjectsLinkAttributesSource Attributes { get; }

        public TechObjectLinkEntriesSource Entries { get; }

        public bool IsExternal { get; }
        public double? Quantity { get; }

        /// <summary>
        /// Flattens the link to identifiers: the two objects become their Ids and the type link
        /// becomes the Id of its link type, so Quantity, attributes and entries are not carried.
        /// </summary>
        public TechObjectsLinkDto ToDto()
        {
            return new TechObjectsLinkDto
            {
                Id = Id,
                ObjectId1 = Object1.Id,
                ObjectId2 = Object2.Id,
                ObjectsTypesLinkId = ObjectsTypesLink.LinkType.Id,
                IsExternal = IsExternal
            };
        }

        /// <summary>
        /// Blank names give false without a lookup; otherwise the name is resolved through the
        /// model's link types and checked by the overload below.
        /// </summary>
        public bool IsInstanceOf(string typeName)
        {
            if (string.IsNullOrWhiteSpace(typeName))
                return false;
            return IsInstanceOf(Repository.Model.LinksTypes.GetByName(typeName));
        }
        /// <summary>
        /// Compares link types with == on the interface, which is reference equality, so a distinct
        /// instance describing the same type does not match; null gives false.
        /// </summary>
        public bool IsInstanceOf(ITechLinkType type)
        {
            if (type == null)
                return false;
            return ObjectsTypesLink.LinkType == type;
        }

        public bool IsInstanceOfAny(IEnumerable<string> typeNames)
        {
            if (typeNames == null)
                return false;
            return typeNames.Any(IsInstanceOf);
        }
        public bool IsInstanceOfAny(IEnumerable<ITechLinkType> types)
        {
            if (types == null)
                return false;
            return types.Any(IsInstanceOf);
        }

        /// <summary>
        /// Copies values onto this link's attributes that have the same attribute type Id; source
        /// attributes with no matching type here are skipped. An empty list returns before any
        /// attribute fetch.
        /// </summary>
        public async Task CopyAttributesValues(List<ITechObjectsLinkAttribute> attributes, CancellationToken cancellationToken)
        {
            if (attributes.Count == 0)
                return;

            var thisLinkAttributes = await Attributes.GetAll(cancellationToken);
            var setValueTasks = new List<Task>();
            foreach (var attribute in attributes)
            {
                var thisLinkAttribute = thisLinkAttributes?.FirstOrDefault(item => item.ObjectsTypesLinkAttribute.AttributeType.Id == attribute.ObjectsTypesLinkAttribute.AttributeType.Id);
                if (thisLinkAttribute != null)
                    setValueTasks.Add(thisLinkAttribute.SetValue(attribute.Value, cancellationToken));
            }
            // Every SetValue call is started first and then awaited together, so the writes run
            // concurrently and a failure surfaces from WhenAll once all of them have finished.
            await Task.WhenAll(setValueTasks);
        }

        /// <summary>
        /// Finds the configured type link whose parent, child and link type names match this link
        /// and reads its OnCreateCopy setting. A value of 1 allows a copy only when Object2 is
        /// external, and 2 only when it is not. No matching entry yields -1, which allows neither.
        /// </summary>
        public async Task<bool> CanCreateCopy(CancellationToken cancellationToken)
        {
            var linksTypes = await Repository.LoodsmanClient.ConfMetadata.GetAllTypeLinksAsync(Object1.Type.ExternalId, cancellationToken);
            var canCreateCopyConfigurationId = linksTypes?.FirstOrDefault(item => item.ParentTypeName == Object1.Type.Name
                && item.ChildTypeName == Object2.Type.Name && item.LinkTypeName == ObjectsTypesLink.LinkType.Name)?.OnCreateCopy ?? -1;
            var is2ndObjectExternal = IsObjectExternal(Object2);
            return (is2ndObjectExternal && canCreateCopyConfigurationId == 1) ||
                   (!is2ndObjectExternal && canCreateCopyConfigurationId == 2);
        }

        /// <summary>
        /// Moves this link to the position of targetLinkId among Object1's downward links, or to
        /// the end when that id is null. It returns each link whose position changed together with
        /// its new value, this link first. Example with positions 1,2,3,4, this link at 4 and the
        /// target at 2: this link gets 2 and the links at 2 and 3 move to 3 and 4, giving three
        /// result entries. A read-only position attribute raises InvalidOperationException.
        /// </summary>
        public async Task<IReadOnlyList<Tuple<ITechObjectsLink, int>>> ChangeOrder(int? targetLinkId, CancellationToken cancellationToken)
        {
            ITechAttributeType attributeType = Repository.Model.AttributesTypes.GetByName(_POSITION_CONTROL_LINK_ATTR);
            if (attributeType == null)
                throw new InvalidOperationException(Resources.NotFoundLinkAttribute);

            // Positions are read for all downward links whatever their link type, unlike SetOrder,
            // which filters by this link's type name.
            var links = await Object1.Links.GetAllByDirection(TechObjectsTypesLinkDirection.Down, cancellationToken);
            var attributes = await Repository.BatchOperations.GetLinksAttributesValues(links, [attributeType], cancellationToken);
            var curLinkAttribute = attributes.FirstOrDefault(item => item.Link.Id == Id);

            // Проверка аттрибута "Порядок" у текущей связи. Можно ли его изменять?
            var linkAttribute = await Attributes.GetByName(attributeType.Name, cancellationToken);
            if (linkAttribute != null && linkAttribute.IsReadOnly)
            {
                throw new InvalidOperationException(string.Format(Resources.CantChangeAttributeLinkType, _POSITION_CONTROL_LINK_ATTR));
            }

            // Проверка аттрибута "Порядок" у целевой связи. Можно ли его изменять?
            int targetLinkAttrValue;
            if (targetLinkId == null)
            {
                // Если id целевой связи не указан, значит новый аттрибут "Порядок" для текущей связи - наибольший
                targetLinkAttrValue = (attributes.Select(item => ((IntegerValue)item.Value).Value)
                    .DefaultIfEmpty(0).Max()) + 1;
            }
            else
            {
                // The target must be one of the downward links already loaded; an unknown id, or a
                // target without the position attribute, raises InvalidOperationException.
                var targetLink = links.FirstOrDefault(item => item.Id == targetLinkId);
                var targetLinkAttribute = targetLink != null ? await targetLink.Attributes.GetByName(attributeType.Name, cancellationToken) : null;
                if (targetLinkAttribute == null)
                    throw new InvalidOperationException(Resources.NotFoundLinkAttribute);
                if (targetLinkAttribute.IsReadOnly)
                {
                    throw new InvalidOperationException(string.Format(Resources.CantChangeAttributeLinkType, _POSITION_CONTROL_LINK_ATTR));
                }
                targetLinkAttrValue = ((IntegerValue)targetLinkAttribute.Value).Value;
            }

            // Nothing is written when this link has no position value, or already sits at the
            // target or directly before it. Example: this link at 3 with the target at 4 gives 3
            // == 4 - 1, so an empty list is returned. With no target and this link holding the
            // maximum 4, the target is 5 and the second rule applies as well.
            if (curLinkAttribute == null || ((IntegerValue)curLinkAttribute.Value).Value == targetLinkAttrValue || ((IntegerValue)curLinkAttribute.Value).Value == (targetLinkAttrValue - 1))
            {
                return new List<Tuple<ITechObjectsLink, int>>();
            }

            // Maps each link Id to its position and is updated as positions change; it later fixes
            // the order used for renumbering. Only integer values are included.
            var attributeDict = attributes.Where(attr => attr.Value is IntegerValue).ToDictionary(attr => attr.Link.Id, attr => ((IntegerValue)attr.Value).Value);

            var newAttributes = new List<(ITechObjectsLinkAttribute linkAttribute, ComplexValue complexValue)>();
            var result = new List<Tuple<ITechObjectsLink, int>>();

            var newAttr = ComplexValueFactory.CreateByType(attributeType.ValueType);
            ((IntegerValue)newAttr).Value = targetLinkAttrValue;
            attributeDict[curLinkAttribute.Link.Id] = targetLinkAttrValue;
            newAttributes.Add((curLinkAttribute, newAttr));

            result.Add(new Tuple<ITechObjectsLink, int>(curLinkAttribute.Link, targetLinkAttrValue));
            // Shifting is needed only when some link already holds the target value. With a null
            // target the value max+1 is always free, so only this link is written.
            if (attributes.Any(item => ((IntegerValue)item.Value).Value == targetLinkAttrValue))
            {
                // Every other link at or after the target moves up by one, including links that
                // sit past a gap, so the links after the target keep their relative order.
                var filteredAttributes = attributes.Where(item => ((IntegerValue)item.Value).Value >= targetLinkAttrValue &&
                    !(item.Link.Id == curLinkAttribute.Link.Id)).ToList();
                foreach (var attribute in filteredAttributes)
                {
                    // Проверка аттрибута "Порядок" у смещаемой связи. Можно ли его изменять?
                    var attr = await attribute.Link.Attributes.GetByName(attributeType.Name, cancellationToken);
                    if (attr != null && attr.IsReadOnly)
                    {
                        throw new InvalidOperationException(string.Format(Resources.CantChangeAttributeLinkType, _POSITION_CONTROL_LINK_ATTR));
                    }

                    var attrValue = ComplexValueFactory.CreateByType(attributeType.ValueType);
                    // The increment changes the IntegerValue of the loaded attribute object
                    // itself, and the same number goes into the map, the value sent and the
                    // result.
                    attributeDict[attribute.Link.Id] = ++((IntegerValue)attribute.Value).Value;
                    ((IntegerValue)attrValue).Value = attributeDict[attribute.Link.Id];
                    newAttributes.Add((attribute, attrValue));
                    result.Add(new Tuple<ITechObjectsLink, int>(attribute.Link, attributeDict[attribute.Link.Id]));
                }
            }

            // All new positions are sent in one batch only after every read-only check has passed,
            // so a read-only shifted link stops the move before anything is written.
            await Repository.BatchOperations.UpdateLinksAttributes(newAttributes, cancellationToken);

            var orderedLinks = links.Where(item => attributeDict.ContainsKey(item.Id)).Select(item => (link:item, attributeValue: attributeDict[item.Id])).OrderBy(tuple => tuple.attributeValue).ToList();
            // Numerators are chosen from the type of the first link's parent object, and
            // renumbering runs only when at least one of them is suitable.
            var numerators = Repository.Model.Numerators.GetSuitableNumerators(links[0].Object1.Type);
            if (numerators != null && numerators.Count > 0)
            {
                await Repository.BatchOperations.RenumerateLinks(orderedLinks.Select(item => item.link)
                    .ToList(), numerators, cancellationToken);
            }

            return result.AsReadOnly();
        }

        /// <summary>
        /// Writes a position on this link and returns it. It returns null when the position
        /// attribute type is unknown or this link's attribute is missing or read-only. An explicit
        /// order is written as given, without shifting other links. Without one, the value is max+1
        /// over Object1's downward links of the same link type name; for example, positions 2 and 7
        /// give 8, and no such links give 1.
        /// </summary>
        public async Task<int?> SetOrder(int? order, CancellationToken cancellationToken)
        {
            // Проверка можно ли изменять связь на заданное положение
            ITechAttributeType attributeType = Repository.Model.AttributesTypes.GetByName(_POSITION_CONTROL_LINK_ATTR);
            if (attributeType == null)
                return null;
            var attribute = await Attributes.GetByType(attributeType, cancellationToken);
            if (attribute == null || attribute.IsReadOnly)
            {
                return null;
            }

            int newOrder;
            if (order.HasValue)
            {
                newOrder = order.Value;
            }
            else
            {
                // Если новый порядок не указан, записываем максимальный порядок
                var links = await Object1.Links.Find(ObjectsTypesLink.LinkType.Name, TechObjectsTypesLinkDirection.Down, cancellationToken);
                var attributes = await Repository.BatchOperations.GetLinksAttributesValues(links, [attributeType], cancellationToken);
                newOrder = (attributes.Select(item => ((IntegerValue)item.Value).Value).DefaultIfEmpty(0).Max()) + 1;
            }
            var intValue = ComplexValueFactory.CreateByType(attributeType.ValueType);
            ((IntegerValue)intValue).Value = newOrder;
            await attribute.SetValue(intValue, cancellationToken);
            return newOrder;
        }
        
        /// <summary>
        /// Sends new minimum and maximum quantities for this link in a single UpLinks call. It
        /// refuses, with InvalidOperationException, a link type that is not quantitative. It also
        /// refuses a structural link that already has a Konstr entry; a null entry list counts as
        /// no entries.
        /// </summary>
        private async Task ChangeQuantity(int minValue, int maxValue, CancellationToken cancellationToken)
        {
            if (!ObjectsTypesLink.IsQuantity)
                throw new InvalidOperationException(string.Format(Resources.CantChangeLinkProperty, Resources.LinkIsNotQuantitative));

            if (ObjectsTypesLink.IsStructural)
            {
                var entries = await Entries.GetAll(cancellationToken);
                if (entries != null)
                {
                    bool konstrHasEntries = entries.Any(item => item.Type == TechObjectsLinkEntryType.Konstr);
                    if (konstrHasEntries)
                        throw new InvalidOperationException(string.Format(Resources.CantChangeLinkProperty, Resources.LinkHasEntries));
                }
            }

            var linksData = new List<UpLinkInputDto>()
            {
                new UpLinkInputDto
                {
                    LinkId = Id,
                    MinQuantity = minValue,
                    MaxQuantity = maxValue
                }
            };
            await Repository.LoodsmanClient.EditObject.UpLinksAsync(new UpLinksInputDto { ObjectsData = linksData }, cancellationToken);
        }

        /// <summary>
        /// An object counts as external only when its type is bound as Konstr or Doc with File
        /// association and the object has a non-empty ExternalId; every other combination returns
        /// false.
        /// </summary>
        private bool IsObjectExternal(ITechObject techObject)
        {
            if (techObject.Type.Binding.Type == TechObjectTypeBindingType.Konstr || techObject.Type.Binding.Type == TechObjectTypeBindingType.Doc)
            {
                if (techObject.Type.Binding.AssociationType == TechObjectTypeBindingAssociationType.File)
                {
                    return !string.IsNullOrEmpty(techObject.ExternalId);
                }
            }
            return false;
        }

        int ITechObjectsLink.Id => Id;
        ITechObjectsTypesLink ITechObjectsLink.ObjectsTypesLink => ObjectsTypesLink;
        ITechObject ITechObjectsLink.Object1 => Object1;
        ITechObject ITechObjectsLink.Object2 => Object2;
        bool ITechObjectsLink.IsExternal => IsExternal;
        double? ITechObjectsLink.Quantity => Quantity;
        ITechObjectsLinkAttributesSource ITechObjectsLink.Attributes => Attributes;
        ITechObjectLinkEntriesSource ITechObjectsLink.Entries => Entries;

        async Task ITechObjectsLink.CopyAttributesValues(List<ITechObjectsLinkAttribute> attributes, CancellationToken cancellationToken)
        {
            await CopyAttributesValues(attributes, cancellationToken);
        }
        TechObjectsLinkDto ITechObjectsLink.ToDto()
        {
            return ToDto();
        }
        bool ITechObjectsLink.IsInstanceOf(string typeName)
        {
            return IsInstanceOf(typeName);
        }
        bool ITechObjectsLink.IsInstanceOf(ITechLinkType type)
        {
            return IsInstanceOf(type);
        }
        bool ITechObjectsLink.IsInstanceOfAny(IEnumerable<string> typeNames)
        {
            return IsInstanceOfAny(typeNames);
        }
        bool ITechObjectsLink.IsInstanceOfAny(IEnumerable<ITechLinkType> types)
        {
            return IsInstanceOfAny(types);
        }
        async Task<bool> ITechObjectsLink.CanCreateCopy(CancellationToken cancellationToken)
        {
            return await CanCreateCopy(cancellationToken);
        }
        async Task<IReadOnlyList<Tuple<ITechObjectsLink, int>>> ITechObjectsLink.ChangeOrder(int? targetLinkId, CancellationToken cancellationToken)
        {
            return await ChangeOrder(targetLinkId, cancellationToken);
        }
        async Task<int?> ITechObjectsLink.SetOrder(int? order, CancellationToken cancellationToken)
        {
            return await SetOrder(order, cancellationToken);
        }
        async Task ITechObjectsLink.ChangeQuantity(int minValue, int maxValue, CancellationToken cancellationToken)
        {
           await ChangeQuantity(minValue, maxValue, cancellationToken);
        }
    }
}
