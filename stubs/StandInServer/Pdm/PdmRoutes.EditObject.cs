// Part of the stand-in for the document-management (PDM) server: the routes that create and change
// objects, versions, attribute values, links, link entries and spec info (EditObject). They change
// the data of the caller's session (its checkout's copy, or the master); a version another
// checkout holds can't be changed.
using Welletec.Vertical.Loodsman;

namespace StandInServer.Pdm;

public static partial class PdmRoutes
{
    private static void MapEditObject(RouteGroupBuilder api)
    {
        // Creates a link (by the names of both versions and of the link type), changes a link's quantities (LinkId) or deletes a link (DelLink); the link's id.
        api.Post("EditObject/up-link", call => UpLink(call, call.Body<UpLinkInputDto>()).LinkId);

        api.Post("EditObject/up-links", call => call.Body<UpLinksInputDto>().ObjectsData.Select(item => UpLink(call, item)).ToList());

        // A new object (its first version) of the type, in the given or the default state; its version id.
        api.Post("EditObject/new-object", call =>
        {
            var body = call.Body<NewObjectInputDto>();
            var type = call.Pdm.Type(body.TypeName);
            if (type.Abstract)
                throw PdmStore.Bad($"The type '{type.Name}' is abstract.");
            if (string.IsNullOrEmpty(body.KeyAttribute) || call.Family(type.Id, body.KeyAttribute).Count > 0)
                throw new PdmException(409, $"An object '{body.KeyAttribute}' of the type '{type.Name}' exists already.");
            return call.AddVersion(type, body.KeyAttribute, FirstVersion(type), StateOf(call, type, body.StateName), null).Id;
        });

        // Deletes the versions with their links.
        api.Post("EditObject/kill-versions", call =>
        {
            var versions = call.Body<KillVersionsInputDto>().Ids.Select(call.Version).ToList();
            versions.ForEach(call.Writable);
            foreach (var version in versions)
            {
                foreach (var link in call.Data.Links.Values.Where(item => item.ParentId == version.Id || item.ChildId == version.Id).ToList())
                    call.RemoveLink(link);
                foreach (var view in call.Data.SecondaryViews.Values.Where(item => item.ObjectId == version.Id).ToList())
                    call.Data.SecondaryViews.Remove(view.Id);
                call.Data.Versions.Remove(version.Id);
            }
            return null;
        });

        // Renames a product (all its versions); the new name.
        api.Post("EditObject/up-object", call =>
        {
            var body = call.Body<UpObjectInputDto>();
            var family = call.Family(call.Pdm.Type(body.TypeName).Id, body.ProductName);
            if (family.Count == 0)
                throw PdmStore.NotFound($"No object '{body.ProductName}' of the type '{body.TypeName}' exists.");
            call.Rename(family[0], body.NewProductName);
            return body.NewProductName;
        });

        api.Post("EditObject/up-attr-value-by-id", call =>
        {
            var body = call.Body<UpAttrValueByIdInputDto>();
            call.SetValue(call.Version(body.IdVersion), body.AttrName, body.Delete ? null : PdmCall.Text(body.AttrValue), body.IdUnit);
            return null;
        });

        // A link attribute's value, the link given by id or by the names of both versions and of the link type.
        api.Post("EditObject/up-link-attr-value", call =>
        {
            var body = call.Body<UpLinkAttrValueInputDto>();
            var link = body.LinkId != 0 ? call.Link(body.LinkId) : FindLink(call, body.ParentType, body.ParentProduct, body.ParentVersion, body.ChildType, body.ChildProduct, body.ChildVersion, body.LinkType);
            SetLinkValue(call, link, body.AttrName, body.DeleteAttr ? null : PdmCall.Text(body.AttrValue), body.UnitId);
            return null;
        });

        api.Post("EditObject/up-link-attr-values", call =>
        {
            foreach (var item in call.Body<List<UpLinksAttrValuesInputDto>>())
                SetLinkValue(call, call.Link(item.LinkId), item.AttributeName, item.AttributeValue, item.UnitGuid);
            return null;
        });

        api.Post("EditObject/update-state-on-object-by-id", call =>
        {
            var body = call.Body<UpdateStateOnObjectByIdInputDto>();
            var version = call.Version(body.IdVersion);
            call.Writable(version);
            var type = call.Pdm.Type(version.TypeId);
            if (type.States.All(item => item.Name != body.StateName))
                throw PdmStore.Bad($"Objects of the type '{type.Name}' can't be in the state '{body.StateName}'.");
            version.StateId = call.Pdm.State(body.StateName).Id;
            call.Touch(version);
            return null;
        });

        api.Post("EditObject/set-blob-attr-display-value", call =>
        {
            var body = call.Body<SetBlobAttrDisplayValueInputDto>();
            var version = call.Version(body.ObjectId);
            call.Writable(version);
            var value = version.Attributes.GetValueOrDefault(body.AttrName) ?? throw PdmStore.NotFound($"The object {version.Id} has no value of '{body.AttrName}'.");
            value.Display = Truncated(body.AttrDisplayName);
            return null;
        });

        api.Post("EditObject/set-link-blob-attr-display-value", call =>
        {
            var body = call.Body<SetLinkBlobAttrDisplayValueInputDto>();
            var link = call.Link(body.LinkId);
            call.Writable(call.Version(link.ParentId));
            var value = link.Attributes.GetValueOrDefault(body.AttrName) ?? throw PdmStore.NotFound($"The link {link.Id} has no value of '{body.AttrName}'.");
            value.Display = Truncated(body.AttrDisplayName);
            return null;
        });

        // A new product of the version's type with the version's attribute values and the listed files (under their new names); its version id.
        api.Post("EditObject/create-copy", call =>
        {
            var body = call.Body<CreateCopyInputDto>();
            var source = call.Version(body.VersionId);
            var type = call.Pdm.Type(source.TypeId);
            if (string.IsNullOrEmpty(body.ProductName) || call.Family(type.Id, body.ProductName).Count > 0)
                throw new PdmException(409, $"An object '{body.ProductName}' of the type '{type.Name}' exists already.");
            var copy = call.AddVersion(type, body.ProductName, FirstVersion(type), StateOf(call, type, body.StateName), null);
            copy.Attributes = Copy(source.Attributes);
            foreach (var file in body.FileList)
            {
                var original = source.Files.FirstOrDefault(item => item.Name == file.Filename) ?? throw PdmStore.NotFound($"The object {source.Id} has no file '{file.Filename}'.");
                copy.Files.Add(new PdmFile
                {
                    Id = call.Pdm.NewId(),
                    Name = string.IsNullOrEmpty(file.NewFilename) ? original.Name : file.NewFilename,
                    LocalName = file.NewLocalname,
                    Created = DateTime.UtcNow,
                    Modified = DateTime.UtcNow,
                    Content = original.Content,
                });
            }
            return copy.Id;
        });

        // A new version after the given one: the segment Group of its number counts up; attribute values, files (Params & 2) and the links
        // to children that the type links keep on a new version come along; its id.
        api.Post("EditObject/new-version-ex", call =>
        {
            var body = call.Body<CreateNewVersionObjDto>();
            var source = call.FindVersion(body.TypeName, body.ProductName, body.VersionNumber);
            var type = call.Pdm.Type(source.TypeId);
            if (type.NoVersions)
                throw PdmStore.Bad($"Objects of the type '{type.Name}' have no versions.");
            var family = call.Family(type.Id, source.Product).Select(item => item.Version).ToHashSet();
            var number = source.Version;
            do
                number = NextVersion(number, body.Group);
            while (family.Contains(number));
            var version = call.AddVersion(type, source.Product, number, StateOf(call, type, body.StateName), source);
            version.Attributes = Copy(source.Attributes);
            version.Location = source.Location;
            if ((body.Params & 2) != 0)
                version.Files = source.Files.Select(file => new PdmFile { Id = call.Pdm.NewId(), Name = file.Name, LocalName = file.LocalName, Created = file.Created, Modified = file.Modified, Content = file.Content }).ToList();
            foreach (var link in call.Data.Links.Values.Where(item => item.ParentId == source.Id).OrderBy(item => item.Id).ToList())
            {
                var typeLink = call.Pdm.TypeLink(source.TypeId, call.Version(link.ChildId).TypeId, link.LinkTypeId);
                if (typeLink?.OnCreateVersion != 1)
                    continue;
                var copy = call.AddLink(version, call.Version(link.ChildId), call.Pdm.LinkType(link.LinkTypeId));
                copy.MinQuantity = link.MinQuantity;
                copy.MaxQuantity = link.MaxQuantity;
                copy.Attributes = Copy(link.Attributes.Where(item => typeLink.Attributes.Any(attribute => attribute.Name == item.Key && attribute.OnCreateVersion)).ToDictionary());
            }
            return version.Id;
        });

        // Moves one end of a link onto another version of the same family: a new link (with the old one's values, entries and variants) in place of the old; its id.
        api.Post("EditObject/move-link-to-version", call =>
        {
            var body = call.Body<MoveLinkToVersionDto>();
            var link = call.Link(body.LinkId);
            var target = call.Version(body.VersionId);
            var parent = call.Version(link.ParentId);
            var child = call.Version(link.ChildId);
            if (target.MainId == child.MainId)
                child = target;
            else if (target.MainId == parent.MainId)
                parent = target;
            else
                throw PdmStore.Bad($"The version {target.Id} is no version of either end of the link {link.Id}.");
            call.Writable(call.Version(link.ParentId));
            call.Writable(parent);
            var moved = call.AddLink(parent, child, call.Pdm.LinkType(link.LinkTypeId));
            moved.MinQuantity = link.MinQuantity;
            moved.MaxQuantity = link.MaxQuantity;
            moved.Attributes = link.Attributes;
            moved.SpecInfo = link.SpecInfo;
            foreach (var entry in call.Data.Entries.Values.Where(item => item.LinkId == link.Id))
                entry.LinkId = moved.Id;
            foreach (var variant in call.Data.Variants.Values.Where(item => item.LinkIds.Contains(link.Id)))
                variant.LinkIds[variant.LinkIds.IndexOf(link.Id)] = moved.Id;
            call.RemoveLink(link);
            return moved.Id;
        });

        api.Post("EditObject/set-main-spec-info-by-type-id-and-key-attr", call =>
        {
            var body = call.Body<SetMainSpecInfoByTypeIdAndKeyAttrInputDto>();
            // A key naming no object keeps data of the type itself (the report builder's configuration).
            call.Family(call.Pdm.Type(body.TypeId).Id, body.KeyAttr).ForEach(call.Writable);
            call.Data.MainSpecInfo[SpecInfoKey(body.Consumer, body.TypeId, body.KeyAttr)] = body.SpecInfo;
            return null;
        });

        api.Post("EditObject/set-link-spec-info", call =>
        {
            var body = call.Body<SetLinkSpecInfoInputDto>();
            var link = call.Link(body.LinkId);
            call.Writable(call.Version(link.ParentId));
            link.SpecInfo[body.Consumer] = body.SpecInfo;
            return null;
        });

        // New entries of structural links; their ids.
        api.Post("EditObject/links-entries", call => call.Body<List<AddLinkEntriesInputDto>>().Select(item =>
        {
            var link = call.Link(item.LinkId);
            call.Writable(call.Version(link.ParentId));
            if (call.Pdm.TypeLink(call.Version(link.ParentId).TypeId, call.Version(link.ChildId).TypeId, link.LinkTypeId)?.IsStructural != true)
                throw PdmStore.Bad($"The link {link.Id} is not structural.");
            var entry = new PdmEntry
            {
                Id = call.Pdm.NewId(),
                LinkId = link.Id,
                MinQuantity = item.MinQuantity,
                MaxQuantity = item.MaxQuantity,
                Guid = string.IsNullOrEmpty(item.LinkEntryGuid) ? Guid.NewGuid().ToString("B").ToUpperInvariant() : item.LinkEntryGuid,
                FamilyKey = item.FamilyKey ?? string.Empty,
                CadKey = item.CadKey ?? string.Empty,
                CadPlacement = item.CadPlacement ?? string.Empty,
            };
            call.Data.Entries[entry.Id] = entry;
            return new AddLinkEntriesOutputDto { LinkEntryId = entry.Id };
        }).ToList());

        api.Delete("EditObject/links-entries", call =>
        {
            var entries = call.Ints("linkEntryIds").Distinct().Select(call.Entry).ToList();
            entries.ForEach(entry => call.Writable(call.Version(call.Link(entry.LinkId).ParentId)));
            entries.ForEach(entry => call.Data.Entries.Remove(entry.Id));
            return null;
        });

        api.Post("EditObject/links-entries/attribute-values", call =>
        {
            foreach (var item in call.Body<List<UpdateLinkEntriesAttrValuesInputDto>>())
            {
                var entry = call.Entry(item.LinkEntryId);
                var link = call.Link(entry.LinkId);
                call.Writable(call.Version(link.ParentId));
                call.Pdm.LinkAttribute(call.Data, link, item.AttributeName);
                entry.Attributes[item.AttributeName] = new PdmValue { Value = item.AttributeValue, Unit = item.UnitGuid ?? string.Empty };
            }
            return null;
        });

        api.Delete("EditObject/links-entries/attribute-values", call =>
        {
            foreach (var item in call.Body<List<DeleteLinkEntriesAttrValuesInputDto>>())
            {
                var entry = call.Entry(item.LinkEntryId);
                call.Writable(call.Version(call.Link(entry.LinkId).ParentId));
                entry.Attributes.Remove(item.AttributeName);
            }
            return null;
        });

        // Keeps that the target version's entries borrow the source version's; the ids of both sides.
        api.Post("EditObject/abs-entries", call =>
        {
            var body = call.Body<CreateAbsEntryInputDto>();
            call.Version(body.SourceVersionId);
            call.Writable(call.Version(body.TargetVersionId));
            body.SourceLinkEntryIds.Concat(body.TargetLinkEntryIds).ToList().ForEach(id => call.Entry(id));
            var absEntry = new PdmAbsEntry
            {
                Id = call.Pdm.NewId(),
                TargetId = call.Pdm.NewId(),
                SourceVersionId = body.SourceVersionId,
                TargetVersionId = body.TargetVersionId,
                SourceLinkEntryIds = body.SourceLinkEntryIds,
                TargetLinkEntryIds = body.TargetLinkEntryIds,
            };
            call.Data.AbsEntries[absEntry.Id] = absEntry;
            return new CreateAbsEntryOutputDto { SourceAbsEntryId = absEntry.Id, TargetAbsEntryId = absEntry.TargetId };
        });

        // The object standing for the reference-data object at the location (its name the product, or ManyToOneProduct); made when there is none yet; its version id.
        api.Post("EditObject/create-bo-object", call =>
        {
            var body = call.Body<CreateBoObjectInputDto>();
            var type = call.Pdm.Type(body.Type);
            var item = call.State.Classifier.FirstOrDefault(item => item.Item.Location == body.Location).Item
                       ?? throw PdmStore.NotFound($"No reference-data object is at '{body.Location}'.");
            var product = string.IsNullOrEmpty(body.ManyToOneProduct) ? item.Name : body.ManyToOneProduct;
            var existing = call.Data.Versions.Values.Where(version => version.TypeId == type.Id && (version.Product == product || (string.IsNullOrEmpty(body.ManyToOneProduct) && version.Location == body.Location)))
                .MaxBy(version => version.Id);
            if (existing is not null)
                return existing.Id;
            var created = call.AddVersion(type, product, FirstVersion(type), StateOf(call, type, string.Empty), null);
            created.Location = body.Location;
            return created.Id;
        });

        // Fills attributes from the reference-data object at the location (the value keeps the location): per attribute its name and the error, if any.
        api.Post("EditObject/set-independent-attributes", call =>
        {
            var body = call.Body<SetIndependentAttributesInputDto>();
            var version = call.Version(body.VersionId);
            var type = call.Pdm.Type(version.TypeId);
            var values = call.State.Classifier.FirstOrDefault(item => item.Item.Location == body.Location).Item?.Values ?? [];
            return body.AttributeNames.Select(name =>
            {
                var known = type.Attributes.Any(item => item.Name == name);
                if (known && values.TryGetValue(name, out var value))
                {
                    call.SetValue(version, name, value, string.Empty);
                    if (version.Attributes.TryGetValue(name, out var stored))
                        stored.Location = body.Location;
                }
                return new SetIndependentAttributesOutputDto
                {
                    Name = name,
                    Error = !known ? $"The type '{type.Name}' has no attribute '{name}'." : values.ContainsKey(name) ? null : IndependentValueError(call, body.Location, name),
                };
            }).ToList();
        });

        // The same for the attributes of a link.
        api.Post("EditObject/set-independent-link-attributes", call =>
        {
            var body = call.Body<SetIndependentLinkAttributesInputDto>();
            var link = call.Link(body.LinkId);
            var typeLink = call.Pdm.TypeLink(call.Version(link.ParentId).TypeId, call.Version(link.ChildId).TypeId, link.LinkTypeId);
            var values = call.State.Classifier.FirstOrDefault(item => item.Item.Location == body.Location).Item?.Values ?? [];
            return body.AttributeNames.Select(name =>
            {
                var known = typeLink?.Attributes.Any(item => item.Name == name) == true;
                if (known && values.TryGetValue(name, out var value))
                {
                    SetLinkValue(call, link, name, value, string.Empty);
                    link.Attributes[name].Location = body.Location;
                }
                return new SetIndependentLinkAttributesOutputDto
                {
                    Name = name,
                    Error = !known ? $"The link {link.Id} has no attribute '{name}'." : values.ContainsKey(name) ? null : IndependentValueError(call, body.Location, name),
                };
            }).ToList();
        });

        // Clears the named link properties of the version's links; this server keeps none of them, so there is nothing to clear.
        api.Post("EditObject/update-link-values-for-object", call =>
        {
            call.Writable(call.Version(call.Body<UpdateLinkValuesInputDto>().VersionId));
            return null;
        });
    }

    private static UpLinkGroupDto UpLink(PdmCall call, UpLinkInputDto body)
    {
        PdmLink link;
        if (body.LinkId != 0)
        {
            link = call.Link(body.LinkId);
            call.Writable(call.Version(link.ParentId));
        }
        else
        {
            var parent = call.FindVersion(body.ParentType, body.ParentProduct, body.ParentVersion);
            call.Writable(parent);
            link = call.AddLink(parent, call.FindVersion(body.ChildType, body.ChildProduct, body.ChildVersion), call.Pdm.LinkType(body.LinkType));
        }
        var result = LinkGroup(call, link);
        if (body.DelLink)
            call.RemoveLink(link);
        else if (call.Pdm.TypeLink(call.Version(link.ParentId).TypeId, call.Version(link.ChildId).TypeId, link.LinkTypeId)?.IsQuantity == true)
        {
            link.MinQuantity = body.MinQuantity;
            link.MaxQuantity = body.MaxQuantity;
        }
        return result;
    }

    private static UpLinkGroupDto LinkGroup(PdmCall call, PdmLink link)
    {
        var parent = call.Version(link.ParentId);
        var child = call.Version(link.ChildId);
        return new UpLinkGroupDto
        {
            LinkId = link.Id,
            ParentTypeName = call.Pdm.Type(parent.TypeId).Name,
            ParentProductName = parent.Product,
            ParentVersion = parent.Version,
            ChildTypeName = call.Pdm.Type(child.TypeId).Name,
            ChildProductName = child.Product,
            ChildVersion = child.Version,
            LinkTypeName = call.Pdm.LinkType(link.LinkTypeId).Name,
        };
    }

    private static PdmLink FindLink(PdmCall call, string parentType, string parentProduct, string parentVersion, string childType, string childProduct, string childVersion, string linkType)
    {
        var parent = call.FindVersion(parentType, parentProduct, parentVersion);
        var child = call.FindVersion(childType, childProduct, childVersion);
        var linkTypeId = call.Pdm.LinkType(linkType).Id;
        return call.Data.Links.Values.FirstOrDefault(item => item.ParentId == parent.Id && item.ChildId == child.Id && item.LinkTypeId == linkTypeId)
               ?? throw PdmStore.NotFound($"No link '{linkType}' goes from the version {parent.Id} to the version {child.Id}.");
    }

    /// <summary>Sets (or, value null, deletes) an attribute of a link.</summary>
    private static void SetLinkValue(PdmCall call, PdmLink link, string name, string? value, string unit)
    {
        call.Writable(call.Version(link.ParentId));
        call.Pdm.LinkAttribute(call.Data, link, name);
        if (value is null)
            link.Attributes.Remove(name);
        else
            link.Attributes[name] = new PdmValue { Value = value, Unit = unit ?? string.Empty };
    }

    private static string IndependentValueError(PdmCall call, string location, string name) =>
        call.State.Classifier.Any(item => item.Item.Location == location)
            ? $"The reference-data object at '{location}' has no value of '{name}'."
            : $"No reference-data object is at '{location}'.";

    /// <summary>The state named, or the type's default state when none is.</summary>
    private static PdmStateSeed StateOf(PdmCall call, PdmTypeSeed type, string? stateName)
    {
        if (string.IsNullOrEmpty(stateName))
            return call.Pdm.TypeStates(type).FirstOrDefault() ?? throw PdmStore.Bad($"The type '{type.Name}' has no states.");
        if (type.States.All(item => item.Name != stateName))
            throw PdmStore.Bad($"Objects of the type '{type.Name}' can't be in the state '{stateName}'.");
        return call.Pdm.State(stateName);
    }

    private static string FirstVersion(PdmTypeSeed type) => type.NoVersions ? " " : "1";

    /// <summary>The version number with the segment (0 the first) counted up and the later ones dropped: "1" → "2" (0), "1" → "1.1" (1).</summary>
    private static string NextVersion(string version, int segment)
    {
        var parts = version.Trim().Split('.').Select(item => int.TryParse(item, out var value) ? value : 0).ToList();
        while (parts.Count <= segment)
            parts.Add(0);
        parts[segment]++;
        return string.Join('.', parts.Take(segment + 1));
    }

    private static string Truncated(string text) => text.Length <= 255 ? text : text[..255];

    private static Dictionary<string, PdmValue> Copy(Dictionary<string, PdmValue> values) =>
        values.ToDictionary(item => item.Key, item => new PdmValue { Value = item.Value.Value, Unit = item.Value.Unit, Display = item.Value.Display, Location = item.Value.Location });
}
