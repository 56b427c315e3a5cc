// Part of the stand-in for the document-management (PDM) server: the routes that read objects,
// their versions, attributes, links, link entries and spec info (ObjectInfo), and the object
// search (ObjectSearch). They read the data of the caller's session: its checkout's copy, or the
// master.
using System.Text;
using System.Xml.Linq;
using Welletec.Vertical.Loodsman;

namespace StandInServer.Pdm;

public static partial class PdmRoutes
{
    private static void MapObjectInfo(RouteGroupBuilder api)
    {
        api.Get("ObjectInfo/get-prop-objects-2", call =>
            call.Ints("ids").Distinct().Select(id => call.Data.Versions.GetValueOrDefault(id)).OfType<PdmVersion>().Select(version => PropObject(call, version)).ToList());

        api.Get("ObjectInfo/get-version-list-2", call =>
        {
            var typeId = call.Request.Query.ContainsKey("idType") ? call.Int("idType") : (int?)null;
            var product = call.Request.Query.ContainsKey("product") ? call.Query("product") : null;
            return call.Data.Versions.Values.Where(item => (typeId is null || item.TypeId == typeId) && (product is null || item.Product == product))
                .OrderBy(item => item.Id)
                .Select(item => new GetVersionList2OutputDto
                {
                    IdVersion = item.Id,
                    IdParentVersion = item.ParentVersionId,
                    IdType = item.TypeId,
                    IdState = item.StateId,
                    AccessLevel = call.Access(item),
                    IdLock = item.IdLock,
                    Product = item.Product,
                    Version = item.Version,
                }).ToList();
        });

        // The versions of a family, by the id of its first version.
        api.Get("ObjectInfo/by-main/{id:int}", call =>
            call.Data.Versions.Values.Where(item => item.MainId == call.Route("id")).OrderBy(item => item.Id).Select(item =>
            {
                var owner = call.Pdm.User(item.CreatorId);
                return new GetVersionListByMainIdOutputDto
                {
                    Id = item.Id,
                    TypeId = item.TypeId,
                    DateOfCreate = item.Created,
                    StateId = item.StateId,
                    LockId = item.IdLock,
                    AccessLevel = call.Access(item),
                    ParentVersionId = item.ParentVersionId,
                    OwnerUserId = item.CreatorId,
                    LastChangedDate = item.Modified,
                    Name = item.Product,
                    Version = item.Version,
                    OwnerUserLogin = owner.Login,
                    OwnerUserFullName = owner.FullName,
                };
            }).ToList());

        // The versions of the product (none: the name is free).
        api.Get("ObjectInfo/check-unique-name", call => UniqueName(call, call.Query("typeName"), call.Query("productName")));

        api.Post("ObjectInfo/check-unique-names", call => call.Body<CheckUniqueNamesInputDto>().ObjectsData.Select(item => new ObjectUniqueNamesGroupDto
        {
            TypeName = item.TypeName,
            ProductName = item.ProductName,
            ObjectVersions = UniqueName(call, item.TypeName, item.ProductName),
        }).ToList());

        api.Get("ObjectInfo/get-state-next-states-ex", call =>
        {
            var version = call.Version(call.Int("objectId"));
            var type = call.Pdm.Type(version.TypeId);
            var state = call.Pdm.State(version.StateId);
            var typeState = type.States.FirstOrDefault(item => item.Name == state.Name);
            var next = typeState?.Next ?? type.States.Select(item => item.Name).Where(item => item != state.Name).ToList();
            return next.Select(call.Pdm.State).Select(item => new GetStateNextStatesExOutputDto { IdState = item.Id, StateName = item.Name }).ToList();
        });

        // Mode 3: attribute values; 7: files; 12: the checkout holding the version; 13: creation and change; 20: change groups and variants.
        api.Get("ObjectInfo/get-info-about-version", call =>
        {
            var version = call.Int("idVersion") > 0 ? call.Version(call.Int("idVersion")) : call.FindVersion(call.Query("typeName"), call.Query("productName"), call.Query("versionNumber"));
            return call.Int("mode") switch
            {
                3 => call.Values(version).Select(item => (object)new GetInfoAboutVersionMode3OutputDto
                {
                    Id = item.Attribute.Id,
                    Name = item.Attribute.Name,
                    Value = PdmCall.Shown(item.Value),
                    IdUnit = item.Value.Unit,
                    Location = item.Value.Location,
                }).ToList(),
                7 => version.Files.Select(file => (object)new GetInfoAboutVersionMode7OutputDto
                {
                    IdFile = file.Id,
                    Name = file.Name,
                    Size = file.Content.Length,
                    DateOfCreate = file.Created,
                    ModifiedUtc = file.Modified,
                    LocalName = file.LocalName,
                }).ToList(),
                12 => call.Pdm.Checkouts.GetValueOrDefault(version.IdLock) is { } checkout
                    ? [new GetInfoAboutVersionMode12OutputDto
                    {
                        CheckOutName = checkout.Id,
                        Date = checkout.Created,
                        Name = call.Pdm.User(checkout.UserId).Login,
                        FullName = call.Pdm.User(checkout.UserId).FullName,
                    }]
                    : new List<object>(),
                13 => [new GetInfoAboutVersionMode13OutputDto
                {
                    Name = call.Pdm.User(version.CreatorId).Login,
                    FullName = call.Pdm.User(version.CreatorId).FullName,
                    DateOfCreate = version.Created,
                    DateModifity = version.Modified,
                }],
                20 => ChangeVariants(call, version),
                var mode => throw PdmStore.Bad($"The mode {mode} is not supported."),
            };
        });

        api.Post("ObjectInfo/get-info-about-owner", call => call.Body<GetInfoAboutOwnerInputDto>().IdsVersion
            .Select(id => call.Data.Versions.GetValueOrDefault(id)).OfType<PdmVersion>()
            .Select(version => new GetInfoAboutOwnerOutputDto
            {
                IdVersion = version.Id,
                Name = call.Pdm.User(version.CreatorId).Login,
                FullName = call.Pdm.User(version.CreatorId).FullName,
                Created = version.Created,
            }).ToList());

        // The links between two versions; Flag 1 when the first is the parent.
        api.Get("ObjectInfo/get-links", call =>
        {
            int first = call.Int("idVersion1"), second = call.Int("idVersion2");
            return call.Data.Links.Values.Where(item => (item.ParentId == first && item.ChildId == second) || (item.ParentId == second && item.ChildId == first))
                .Select(item => new GetLinksOutputDto
                {
                    IdLink = item.Id,
                    LinkKind = call.Pdm.LinkType(item.LinkTypeId).Orientation,
                    Flag = item.ParentId == first ? 1 : -1,
                    LinkType = call.Pdm.LinkType(item.LinkTypeId).Name,
                }).ToList();
        });

        // The objects linked to the version: its children, or its parents when inverse.
        api.Get("ObjectInfo/get-l-objs", call =>
        {
            var inverse = call.Bool("inverse");
            return Linked(call, call.Int("versionId"), inverse, null).Select(pair => new GetLObjsOutputDto
            {
                LinkId = pair.Link.Id,
                VersionId = pair.Other.Id,
                TypeId = pair.Other.TypeId,
                MainId = pair.Other.MainId,
                Product = pair.Other.Product,
                Version = pair.Other.Version,
                StateId = pair.Other.StateId,
                LinkTypeId = pair.Link.LinkTypeId,
                MinQuantity = pair.Link.MinQuantity,
                MaxQuantity = pair.Link.MaxQuantity,
                AccessLevel = call.Access(pair.Other),
                LockId = pair.Other.IdLock,
            }).ToList();
        });

        api.Get("ObjectInfo/get-linked-objects-2", call =>
        {
            var linkType = call.Pdm.LinkType(call.Query("linkTypeName"));
            return Linked(call, call.Int("versionId"), call.Bool("inverse"), [linkType.Id]).Select(pair => new GetLinkedObjects2OutputDto
            {
                LinkId = pair.Link.Id,
                VersionId = pair.Other.Id,
                TypeId = pair.Other.TypeId,
                StateId = pair.Other.StateId,
                MinQuantity = pair.Link.MinQuantity,
                MaxQuantity = pair.Link.MaxQuantity,
                LockId = pair.Other.IdLock,
                AccessLevel = call.Access(pair.Other),
                Product = pair.Other.Product,
                Version = pair.Other.Version,
            }).ToList();
        });

        // Per object of objectsIds, its linked objects: IdParent the object asked about, IdChild the linked one (its child, or its parent when inverse).
        api.Get("ObjectInfo/get-linked-objects-for-objects", call =>
        {
            var linkTypes = call.Request.Query.ContainsKey("linksTypesIds") ? call.Ints("linksTypesIds") : null;
            var inverse = call.Bool("inverse");
            return call.Ints("objectsIds").Distinct().SelectMany(id => Linked(call, id, inverse, linkTypes).Select(pair =>
            {
                var linkType = call.Pdm.LinkType(pair.Link.LinkTypeId);
                return new GetLinkedObjectsForObjectsOutputDto
                {
                    IdLink = pair.Link.Id,
                    IdLinkType = linkType.Id,
                    IdState = pair.Other.StateId,
                    Product = pair.Other.Product,
                    Version = pair.Other.Version,
                    IdType = pair.Other.TypeId,
                    IdChild = pair.Other.Id,
                    IdParent = id,
                    MinQuantity = pair.Link.MinQuantity,
                    MaxQuantity = pair.Link.MaxQuantity,
                    AccessLevel = call.Access(pair.Other),
                    IdLock = pair.Other.IdLock,
                    LinkTypeName = linkType.Name,
                    Document = call.Pdm.Type(pair.Other.TypeId).IsDocument ? 1 : 0,
                };
            })).ToList();
        });

        // The objects and all their descendants, each once (the keys of both shapes the clients read).
        api.Get("ObjectInfo/get-all-linked-objects", call =>
        {
            var ids = call.Ints("ids");
            var found = ids.Where(call.Data.Versions.ContainsKey).Concat(Tree(call, ids).Select(item => item.ChildId)).Distinct();
            return found.Select(call.Version).Select(item => new Dictionary<string, object>
            {
                ["idVersion"] = item.Id,
                ["idType"] = item.TypeId,
                ["idObjectType"] = item.TypeId,
                ["idState"] = item.StateId,
                ["idLock"] = item.IdLock,
                ["accessLevel"] = call.Access(item),
                ["product"] = item.Product,
                ["version"] = item.Version,
                ["label"] = 0,
                ["compatibilityField"] = 0,
                ["labelName"] = string.Empty,
                ["used"] = 0,
                ["parentAccessDenied"] = 0,
                ["parentLockDenied"] = 0,
            }).ToList();
        });

        // Every link below the objects, each once.
        api.Get("ObjectInfo/get-full-tree", call =>
            Tree(call, call.Ints("ids")).Select(item => new GetFullTreeOutputDto { IdLink = item.Id, IdParent = item.ParentId, IdChild = item.ChildId }).ToList());

        // The shortest way up from the version (level 0) to the context object (the last level); none when there is no way.
        api.Post("ObjectInfo/find-path", call =>
        {
            var body = call.Body<FindPathInputDto>();
            var target = int.TryParse(body.Context, out var context) ? context : 0;
            var cameFrom = new Dictionary<int, PdmLink?> { [body.IdVersion] = null };
            var queue = new Queue<int>([body.IdVersion]);
            while (queue.Count > 0 && !cameFrom.ContainsKey(target))
            {
                var id = queue.Dequeue();
                foreach (var link in call.Data.Links.Values.Where(item => item.ChildId == id && !cameFrom.ContainsKey(item.ParentId)).OrderBy(item => item.Id))
                {
                    cameFrom[link.ParentId] = link;
                    queue.Enqueue(link.ParentId);
                }
            }
            if (!cameFrom.ContainsKey(target) || target == body.IdVersion)
                return new List<FindPathOutputDto>();
            var path = new List<FindPathOutputDto>();
            for (var id = target; cameFrom[id] is { } link; id = link.ChildId)
                path.Insert(0, new FindPathOutputDto { IdVersion = link.ChildId, LinkType = call.Pdm.LinkType(link.LinkTypeId).Name });
            path.Add(new FindPathOutputDto { IdVersion = target });
            for (var level = 0; level < path.Count; level++)
                path[level].Level = level;
            return path;
        });

        // Mode 1: link type and quantity; 2: both ends.
        api.Get("ObjectInfo/get-info-about-links-by-ids", call =>
        {
            var links = call.Ints("linkIds").Distinct().Select(id => call.Data.Links.GetValueOrDefault(id)).OfType<PdmLink>().ToList();
            return call.Int("mode") switch
            {
                1 => links.Select(link => (object)new GetInfoAboutLinkMode1OutputDto { Id = link.Id, Name = call.Pdm.LinkType(link.LinkTypeId).Name, MaxQuantity = link.MaxQuantity }).ToList(),
                2 => links.Select(link =>
                {
                    var parent = call.Version(link.ParentId);
                    var child = call.Version(link.ChildId);
                    return (object)new GetInfoAboutLinkMode2OutputDto
                    {
                        IdLink = link.Id,
                        IdParent = parent.Id,
                        IdChild = child.Id,
                        Name = call.Pdm.LinkType(link.LinkTypeId).Name,
                        ParentType = call.Pdm.Type(parent.TypeId).Name,
                        ParentProduct = parent.Product,
                        ParentVersion = parent.Version,
                        ChildType = call.Pdm.Type(child.TypeId).Name,
                        ChildProduct = child.Product,
                        ChildVersion = child.Version,
                    };
                }).ToList(),
                var mode => throw PdmStore.Bad($"The mode {mode} is not supported."),
            };
        });

        api.Get("ObjectInfo/get-link-attributes-2", call => call.Link(call.Int("linkId")).Attributes.Select(item => new GetLinkAttributes2OutputDto
        {
            Id = call.Pdm.Attribute(item.Key).Id,
            Name = item.Key,
            Value = PdmCall.Shown(item.Value),
            UnitGuid = item.Value.Unit,
            Location = item.Value.Location,
        }).ToList());

        api.Get("ObjectInfo/links-entries", call =>
        {
            var links = call.Ints("linkIds").ToHashSet();
            return call.Data.Entries.Values.Where(item => links.Contains(item.LinkId)).OrderBy(item => item.Id).Select(item => new GetLinkEntriesOutputDto
            {
                LinkId = item.LinkId,
                LinkEntryId = item.Id,
                LinkEntryKind = item.Kind,
                MinQuantity = item.MinQuantity,
                MaxQuantity = item.MaxQuantity,
                LinkEntryGuid = item.Guid,
                FamilyKey = item.FamilyKey,
                CadKey = item.CadKey,
                CadPlacement = item.CadPlacement,
            }).ToList();
        });

        api.Get("ObjectInfo/links-entries/attribute-values", call =>
            call.Ints("linkEntryIds").Distinct().SelectMany(id => call.Entry(id).Attributes).Select(item => new GetLinkEntryAttributesOutputDto
            {
                Id = call.Pdm.Attribute(item.Key).Id,
                Name = item.Key,
                Value = PdmCall.Shown(item.Value),
                UnitGuid = item.Value.Unit,
            }).ToList());

        // Keeps the ids (of objects, or of links with mode 2) for the session's next get-attributes-values.
        api.Post("ObjectInfo/load-ids", call =>
        {
            var body = call.Body<LoadsIdsInputDto>();
            call.Session.LoadedIds = PdmCall.Ids(body.Ids);
            return null;
        });

        // The values of the attributes (ids) of the session's loaded ids: links with mode 2, else objects.
        api.Get("ObjectInfo/get-attributes-values", call =>
        {
            var names = call.Ints("attributes").Select(id => call.Pdm.Attributes.FirstOrDefault(item => item.Id == id)?.Name).OfType<string>().ToHashSet();
            if (call.Int("mode") == 2)
                return call.Session.LoadedIds.Distinct().Select(id => call.Data.Links.GetValueOrDefault(id)).OfType<PdmLink>()
                    .SelectMany(link => link.Attributes.Where(item => names.Contains(item.Key)).Select(item => AttributeValue(call, item.Key, item.Value, 0, link.Id)))
                    .ToList();
            return call.Session.LoadedIds.Distinct().Select(id => call.Data.Versions.GetValueOrDefault(id)).OfType<PdmVersion>()
                .SelectMany(version => call.Values(version).Where(item => names.Contains(item.Attribute.Name)).Select(item => AttributeValue(call, item.Attribute.Name, item.Value, version.Id, 0)))
                .ToList();
        });

        api.Get("ObjectInfo/get-attributes-values-2", call =>
        {
            var names = call.Ints("attrIds").Select(id => call.Pdm.Attributes.FirstOrDefault(item => item.Id == id)?.Name).OfType<string>().ToHashSet();
            return call.Ints("ids").Distinct().Select(id => call.Data.Versions.GetValueOrDefault(id)).OfType<PdmVersion>()
                .SelectMany(version => call.Values(version).Where(item => names.Contains(item.Attribute.Name))
                    .Select(item => new GetAttributeValues2Dto { IdVersion = version.Id, Name = item.Attribute.Name, Value = item.Value.Value }))
                .ToList();
        });

        api.Get("ObjectInfo/objects/{id:int}/attributes/{name}/text-plain-value", call =>
            new AttributeTextPlainValueDto { TextPlainValue = call.Values(call.Version(call.Route("id"))).FirstOrDefault(item => item.Attribute.Name == RouteText(call, "name")).Value?.Value ?? string.Empty });

        api.Get("ObjectInfo/links/{id:int}/attributes/{name}/text-plain-value", call =>
            new AttributeTextPlainValueDto { TextPlainValue = call.Link(call.Route("id")).Attributes.GetValueOrDefault(RouteText(call, "name"))?.Value ?? string.Empty });

        // A blob value of an object (idLink 0) or of a link: the base64 text the client stored, once more in base64 (of its UTF-8).
        api.Get("ObjectInfo/get-attr-image-value-by-id", call =>
        {
            var name = call.Query("attrName");
            var value = call.Int("idLink") != 0
                ? call.Link(call.Int("idLink")).Attributes.GetValueOrDefault(name)
                : call.Values(call.Version(call.Int("idVersion"))).FirstOrDefault(item => item.Attribute.Name == name).Value;
            return value is null
                ? new List<GetAttrBlobValueByIdDto>()
                : [new GetAttrBlobValueByIdDto { Data = Convert.ToBase64String(Encoding.UTF8.GetBytes(value.Value)) }];
        });

        // One row per product asked about; ErrorCode 1 (and no spec info) when the product has none.
        api.Post("ObjectInfo/get-spec-info-for-main-by-type-id-and-key-attr", call =>
        {
            var body = call.Body<GetSpecInfoForMainByTypeIdAndKeyAttrInputDto>();
            return body.Mains.Select(main =>
            {
                var found = call.Data.MainSpecInfo.TryGetValue(SpecInfoKey(body.Consumer, main.IdType, main.KeyAttribute), out var specInfo);
                return new GetSpecInfoForMainByTypeIdAndKeyAttrOutputDto { ErrorCode = found ? 0 : 1, TypeId = main.IdType, KeyAttribute = main.KeyAttribute, SpecInfo = specInfo! };
            }).ToList();
        });

        api.Get("ObjectInfo/get-spec-info-for-links", call =>
            call.Ints("ids").Distinct().Select(id => new GetSpecInfoForLinksOutputDto { Id = id, SpecInfo = call.Link(id).SpecInfo.GetValueOrDefault(call.Query("consumer")) }).ToList());

        // SchemeSearch: <FIND><FilterStep><TypeList><Type name=""/></TypeList><AttrList><Attribute AttrName="" AttrValue="name = 'value'"/></AttrList><ObjName mask=""/>...
        // All versions of the listed types whose attributes have the values and whose product matches the mask (when one is given; * any text, ? one character).
        api.Post("ObjectSearch/find-objects-in-context-2", call =>
        {
            XElement scheme;
            try
            {
                scheme = XElement.Parse(call.Body<FindObjectsInContext2InputDto>().SchemeSearch);
            }
            catch (System.Xml.XmlException ex)
            {
                throw PdmStore.Bad($"The search scheme is not XML: {ex.Message}");
            }
            var typeIds = scheme.Descendants("Type").Select(item => call.Pdm.Type((string?)item.Attribute("name") ?? string.Empty).Id).ToHashSet();
            var conditions = scheme.Descendants("Attribute").Select(item =>
            {
                var condition = (string?)item.Attribute("AttrValue") ?? string.Empty;
                var start = condition.IndexOf('\'');
                var end = condition.LastIndexOf('\'');
                if (start < 0 || end <= start)
                    throw PdmStore.Bad($"The condition \"{condition}\" is not of the form name = 'value'.");
                return (Name: (string?)item.Attribute("AttrName") ?? string.Empty, Value: condition[(start + 1)..end]);
            }).ToList();
            var mask = (string?)scheme.Descendants("ObjName").FirstOrDefault()?.Attribute("mask") ?? string.Empty;
            var pattern = "^" + System.Text.RegularExpressions.Regex.Escape(mask).Replace("\\*", ".*").Replace("\\?", ".") + "$";
            return call.Data.Versions.Values
                .Where(version => typeIds.Contains(version.TypeId) && (mask.Length == 0 || System.Text.RegularExpressions.Regex.IsMatch(version.Product, pattern)))
                .Where(version => conditions.All(condition => call.Values(version).Any(item => item.Attribute.Name == condition.Name && item.Value.Value == condition.Value)))
                .OrderBy(version => version.Id)
                .Select(version => new FindObjectsInContext2OutputDto
                {
                    IdVersion = version.Id,
                    IdType = version.TypeId,
                    IdState = version.StateId,
                    Product = version.Product,
                    Version = version.Version,
                    AccessLevel = call.Access(version),
                    IdLock = version.IdLock,
                }).ToList();
        });
    }

    private static GetPropObjects2OutputDto PropObject(PdmCall call, PdmVersion version) => new()
    {
        IdVersion = version.Id,
        IdType = version.TypeId,
        IdState = version.StateId,
        Product = version.Product,
        Version = version.Version,
        AccessLevel = call.Access(version),
        IdLock = version.IdLock,
        MainId = version.MainId,
        Location = version.Location,
        ChangeDate = version.Modified,
    };

    private static List<CheckUniqueNameOutputDto> UniqueName(PdmCall call, string typeName, string product) =>
        call.Family(call.Pdm.Type(typeName).Id, product)
            .Select(item => new CheckUniqueNameOutputDto { IdVersion = item.Id, AccessLevel = call.Access(item), Version = item.Version, Product = item.Product }).ToList();

    /// <summary>The links of a version, to its children (or to its parents when inverse), of the link types if given, with the version at their other end.</summary>
    private static List<(PdmLink Link, PdmVersion Other)> Linked(PdmCall call, int versionId, bool inverse, ICollection<int>? linkTypeIds) =>
        call.Data.Links.Values
            .Where(link => (inverse ? link.ChildId : link.ParentId) == versionId && (linkTypeIds is null || linkTypeIds.Contains(link.LinkTypeId)))
            .OrderBy(link => link.Id)
            .Select(link => (link, call.Data.Versions.GetValueOrDefault(inverse ? link.ParentId : link.ChildId)!))
            .Where(pair => pair.Item2 is not null)
            .ToList();

    /// <summary>The links below the versions, breadth first, each once.</summary>
    private static List<PdmLink> Tree(PdmCall call, IEnumerable<int> roots)
    {
        var result = new List<PdmLink>();
        var seen = roots.ToHashSet();
        var queue = new Queue<int>(seen);
        while (queue.Count > 0)
        {
            var id = queue.Dequeue();
            foreach (var link in call.Data.Links.Values.Where(item => item.ParentId == id).OrderBy(item => item.Id))
            {
                result.Add(link);
                if (seen.Add(link.ChildId))
                    queue.Enqueue(link.ChildId);
            }
        }
        return result;
    }

    private static GetAttributesValuesOutputDto AttributeValue(PdmCall call, string name, PdmValue value, int versionId, int linkId) => new()
    {
        Id = call.Pdm.Attribute(name).Id,
        Name = name,
        Value = PdmCall.Shown(value),
        IdUnit = value.Unit,
        IdVersion = versionId,
        IdLink = linkId,
    };

    /// <summary>Mode 20 of a version: per change group it has, per variant, per member link a row (a group without variants, or a variant without members, gives one row with zeros).</summary>
    private static List<object> ChangeVariants(PdmCall call, PdmVersion version) =>
        version.ChangeGroups.Where(item => call.Data.ChangeGroups.ContainsKey(item.Key)).SelectMany(pair =>
        {
            var group = call.Data.ChangeGroups[pair.Key];
            var variants = call.Data.Variants.Values.Where(item => item.GroupId == group.Id).OrderBy(item => item.Id).ToList();
            return (variants.Count == 0 ? [new PdmVariant { IsBasic = pair.Value }] : variants).SelectMany(variant =>
                (variant.LinkIds.Count == 0 ? [0] : variant.LinkIds).Select(linkId =>
                {
                    var link = call.Data.Links.GetValueOrDefault(linkId);
                    var child = link is null ? null : call.Data.Versions.GetValueOrDefault(link.ChildId);
                    return (object)new GetInfoAboutVersionMode20OutputDto
                    {
                        IdGroupChange = group.Id,
                        GroupChangeName = group.Name,
                        GroupChangeType = group.Type,
                        IdVariant = variant.Id,
                        VariantName = variant.Name,
                        Basic = variant.IsBasic ? 1 : 0,
                        IdLink = link?.Id ?? 0,
                        IdParent = link?.ParentId ?? 0,
                        LinkType = link is null ? string.Empty : call.Pdm.LinkType(link.LinkTypeId).Name,
                        IdVersion = child?.Id ?? 0,
                        IdType = child?.TypeId ?? 0,
                        IdState = child?.StateId ?? 0,
                        Product = child?.Product ?? string.Empty,
                        Version = child?.Version ?? string.Empty,
                        IdLock = child?.IdLock ?? 0,
                        AccessLevel = child is null ? 0 : call.Access(child),
                        LabelName = string.Empty,
                    };
                }));
        }).ToList();

    private static string SpecInfoKey(string consumer, int typeId, string product) => $"{consumer}|{typeId}|{product}";

    private static string RouteText(PdmCall call, string name) => Uri.UnescapeDataString(call.Request.RouteValues[name]?.ToString() ?? string.Empty);
}
