// Part of the stand-in for the document-management (PDM) server: the routes that answer from the
// seeded metadata and organization (Metadata, MetaDataCustom, ConfMetaData, Measure,
// ExternalObjects, OrgStructure), and the current-base information of Metadata (its parameters
// and its checkouts). The seed stores no rights on attributes, so an attribute's AccessLevel is
// full (3) for every caller; the rights on objects are their versions' (PdmCall.Access).
using Welletec.Vertical.Loodsman;

namespace StandInServer.Pdm;

public static partial class PdmRoutes
{
    private static void MapMetadata(RouteGroupBuilder api)
    {
        // Mode 1: the database's parameters; 2: the root objects of the caller's checkouts; 21: the checkouts.
        api.Get("Metadata/get-info-about-current-base", call => call.Int("mode") switch
        {
            1 => call.Pdm.Database.Params,
            2 => call.Pdm.Checkouts.Values.Where(checkout => checkout.UserId == call.User.Id).SelectMany(checkout => checkout.Roots.Select(root => new GetInfoAboutCurrentBaseInfoMode2OutputDto
            {
                CheckoutName = checkout.Id,
                IdVersion = root,
                Product = call.Pdm.Master.Versions.GetValueOrDefault(root)?.Product ?? checkout.Data.Versions.GetValueOrDefault(root)?.Product ?? string.Empty,
                DateOfCreate = checkout.Created,
            })).ToList(),
            21 => call.Pdm.Checkouts.Values.Select(checkout => new GetInfoAboutCurrentBaseInfoMode21OutputDto
            {
                CheckOutName = checkout.Id,
                Description = checkout.Description,
                DateOfCreate = checkout.Created,
            }).ToList(),
            var mode => throw PdmStore.Bad($"The mode {mode} is not supported."),
        });

        // Mode 3: the type's states (the default flagged); 13: the access to each attribute in each state.
        api.Get("Metadata/get-info-about-type", call =>
        {
            var type = call.Pdm.Type(call.Query("typeName"));
            return call.Int("mode") switch
            {
                3 => call.Pdm.TypeStates(type).Select((state, index) => (object)new GetInfoAboutTypeMode3OutputDto { Name = state.Name, IsDefault = index == 0 ? 1 : 0 }).ToList(),
                13 => type.States.SelectMany(typeState => type.Attributes.Select(typeAttribute =>
                {
                    var attribute = call.Pdm.Attribute(typeAttribute.Name);
                    var state = call.Pdm.State(typeState.Name);
                    return (object)new GetInfoAboutTypeMode13OutputDto
                    {
                        Id = attribute.Id,
                        Name = attribute.Name,
                        Type = attribute.Type,
                        DefaultValue = attribute.Default,
                        List = attribute.List,
                        OnlyListItem = attribute.OnlyListItems ? 1 : 0,
                        Obligatory = typeAttribute.Obligatory ? 1 : 0,
                        System = attribute.System ? 1 : 0,
                        ObjectAttributeName = attribute.Name,
                        StateId = state.Id,
                        StateName = state.Name,
                        AccessLevelByRole = typeState.AttributeAccess,
                    };
                })).ToList(),
                var mode => throw PdmStore.Bad($"The mode {mode} is not supported."),
            };
        });

        api.Get("Metadata/get-user-list", call =>
            call.Pdm.Organization.Users.Select(user => new GetUserListOutputDto { Id = user.Id, SsoGuid = user.SsoGuid.ToString() }).ToList());

        // The attributes of links of the type link named by its parent type, child type and link type, per state of the parent type.
        api.Get("Metadata/get-link-attr-for-types-2-mode-3", call =>
        {
            var parent = call.Pdm.Type(call.Query("parentType"));
            var typeLink = call.Pdm.TypeLink(parent.Id, call.Pdm.Type(call.Query("childType")).Id, call.Pdm.LinkType(call.Query("linkType")).Id);
            return (typeLink?.Attributes ?? []).SelectMany(typeLinkAttribute => parent.States.Select(typeState =>
            {
                var attribute = call.Pdm.Attribute(typeLinkAttribute.Name);
                var state = call.Pdm.State(typeState.Name);
                return new GetLinkAttrFor2Mode3OutputDto
                {
                    AttributeId = attribute.Id,
                    AttributeName = attribute.Name,
                    AttributeType = attribute.Type,
                    AttributeDefaultValue = attribute.Default,
                    List = attribute.List,
                    IsSystem = attribute.System ? 1 : 0,
                    AccessLevel = 3,
                    OnlyListItems = attribute.OnlyListItems ? 1 : 0,
                    CopyOnCreateVersion = typeLinkAttribute.OnCreateVersion ? 1 : 0,
                    CopyOnCreateCopy = typeLinkAttribute.OnCreateCopy ? 1 : 0,
                    StateId = state.Id,
                    StateName = state.Name,
                    AccessLevelByRole = typeState.AttributeAccess,
                };
            })).ToList();
        });

        api.Get("Metadata/get-link-list-ex", call => call.Pdm.TypeLinks.Select(typeLink =>
        {
            var linkType = call.Pdm.LinkType(typeLink.LinkType);
            var child = call.Pdm.Type(typeLink.Child);
            return new GetLinkListExOutputDto
            {
                ParentTypeId = call.Pdm.Type(typeLink.Parent).Id,
                ParentTypeName = typeLink.Parent,
                ChildTypeId = child.Id,
                ChildTypeName = child.Name,
                ChildTypeAlias = child.Name,
                LinkTypeId = linkType.Id,
                LinkTypeKind = linkType.Orientation,
                LinkTypeName = linkType.Name,
                LinkTypeInverseName = linkType.InverseName,
                LinkTypeDirection = 1,
                IsQuantity = typeLink.IsQuantity ? 1 : 0,
                TypesLinkRule = typeLink.Id,
                LinkAlias = linkType.Name,
                IsStructural = typeLink.IsStructural ? 1 : 0,
                ActionOnCreateVersion = typeLink.OnCreateVersion,
                ActionOnCreateCopy = typeLink.OnCreateCopy,
            };
        }).ToList());

        api.Get("MetaDataCustom/extended-types", call => call.Pdm.Types.Select(type => new GetTypeListWithParentsDto
        {
            Id = type.Id,
            Name = type.Name,
            Description = type.Description,
            Attribute = type.KeyAttribute,
            IsDocument = type.IsDocument ? 1 : 0,
            Abstract = type.Abstract ? 1 : 0,
            IdParent = type.ParentId,
            NoVersions = type.NoVersions ? 1 : 0,
            State = type.States.FirstOrDefault()?.Name ?? string.Empty,
        }).ToList());

        api.Get("MetaDataCustom/types/{id:int}", call =>
        {
            var type = call.Pdm.Type(call.Route("id"));
            return new GetTypeListOutputDto { Id = type.Id, Name = type.Name, Document = type.IsDocument ? 1 : 0 };
        });

        api.Get("MetaDataCustom/types/{id:int}/attributes", call => call.Pdm.Type(call.Route("id")).Attributes.Select(typeAttribute =>
        {
            var attribute = call.Pdm.Attribute(typeAttribute.Name);
            return new GetInfoAboutTypeMode12OutputDto
            {
                Id = attribute.Id,
                Name = attribute.Name,
                AttrType = attribute.Type,
                Default = attribute.Default,
                List = attribute.List,
                System = attribute.System ? 1 : 0,
                AccessLevel = 3,
                ObjectAttributeName = attribute.Name,
                OnlyListItems = attribute.OnlyListItems ? 1 : 0,
                Obligatory = typeAttribute.Obligatory ? 1 : 0,
                IsOverride = typeAttribute.Measures is null ? 0 : 1,
            };
        }).ToList());

        // The link types a type's objects may have: Direction 1 to children (Type: the child type), -1 to parents.
        api.Get("MetaDataCustom/types/{id:int}/links", call =>
        {
            var type = call.Pdm.Type(call.Route("id"));
            return call.Pdm.TypeLinks.Where(item => item.Parent == type.Name || item.Child == type.Name).Select(typeLink =>
            {
                var linkType = call.Pdm.LinkType(typeLink.LinkType);
                var down = typeLink.Parent == type.Name;
                return new GetInfoAboutTypeMode11OutputDto
                {
                    Type = down ? typeLink.Child : typeLink.Parent,
                    Name = linkType.Name,
                    Direction = down ? 1 : -1,
                    IdLinkType = linkType.Id,
                    InverseName = linkType.InverseName,
                    LinkKind = linkType.Orientation,
                };
            }).ToList();
        });

        api.Get("MetaDataCustom/attributes", call => call.Pdm.Attributes.Select(attribute => new GetAttributeList2OutputDto
        {
            Id = attribute.Id,
            AttrType = attribute.Type,
            System = attribute.System ? 1 : 0,
            OnlyListItems = attribute.OnlyListItems ? 1 : 0,
            AccessLevel = 3,
            Name = attribute.Name,
            Default = attribute.Default,
            List = attribute.List,
        }).ToList());

        api.Get("MetaDataCustom/links", call => call.Pdm.LinkTypes.Select(ToDto).ToList());

        api.Get("MetaDataCustom/links/{id:int}", call => ToDto(call.Pdm.LinkType(call.Route("id"))));

        api.Get("MetaDataCustom/states", call => call.Pdm.States.Select(state => new GetStateListOutputDto { Id = state.Id, Name = state.Name }).ToList());

        // {parent type id}:{child type id}:{link type id}: the attributes of links of that type link.
        api.Get("MetaDataCustom/types-links-by-id/{ids}/attributes", call =>
        {
            var ids = (call.Request.RouteValues["ids"]?.ToString() ?? string.Empty).Split(':');
            if (ids.Length != 3 || !ids.All(item => int.TryParse(item, out _)))
                throw PdmStore.Bad("The type link is given as {parent type id}:{child type id}:{link type id}.");
            var typeLink = call.Pdm.TypeLink(int.Parse(ids[0]), int.Parse(ids[1]), int.Parse(ids[2]));
            return (typeLink?.Attributes ?? []).Select(typeLinkAttribute =>
            {
                var attribute = call.Pdm.Attribute(typeLinkAttribute.Name);
                return new GetLinkAttrForTypes2OutputDto
                {
                    Id = attribute.Id,
                    AttrType = attribute.Type,
                    System = attribute.System ? 1 : 0,
                    Name = attribute.Name,
                    Default = attribute.Default,
                    List = attribute.List,
                    AccessLevel = 3,
                    OnlyListItems = attribute.OnlyListItems ? 1 : 0,
                    OnCreateVersion = typeLinkAttribute.OnCreateVersion ? 1 : 0,
                    OnCreateCopy = typeLinkAttribute.OnCreateCopy ? 1 : 0,
                    IsOverride = typeLinkAttribute.Measures is null ? 0 : 1,
                };
            }).ToList();
        });

        // The rights of the roles on objects of the type in the state.
        api.Post("ConfMetaData/get-type-state-acl", call =>
        {
            var body = call.Body<GetTypeStateACLInputDto>();
            var typeState = call.Pdm.Type(body.TypeName).States.FirstOrDefault(item => item.Name == body.StateName)
                            ?? throw PdmStore.NotFound($"Objects of the type '{body.TypeName}' can't be in the state '{body.StateName}'.");
            return (typeState.Acl ?? []).Select(item => new GetTypeStateACLOutputDto
            {
                Name = item.Role,
                AllowCreate = item.AllowCreate ? 1 : 0,
                AllowDelete = item.AllowDelete ? 1 : 0,
            }).ToList();
        });

        api.Get("ConfMetaData/override-type-attribute-measurement", call =>
        {
            var type = call.Pdm.Type(call.Query("typeName"));
            var typeAttribute = type.Attributes.FirstOrDefault(item => item.Name == call.Query("attributeName"));
            return (typeAttribute?.Measures ?? []).Select(measure => new GetOverrideTypeAndAttributeMeasurementOutputDto
            {
                TypeName = type.Name,
                AttributeName = typeAttribute!.Name,
                MeasureGuid = measure.Id.ToString(),
                MeasureIsDefault = measure.Default,
                IsOverride = true,
            }).ToList();
        });

        api.Get("ConfMetaData/override-type-type-link-attr-measurement", call =>
        {
            var typeLink = call.Pdm.TypeLinks.FirstOrDefault(item => item.Id == call.Int("typeTypeLinkId"))
                           ?? throw PdmStore.NotFound($"No type link has id {call.Int("typeTypeLinkId")}.");
            var typeLinkAttribute = typeLink.Attributes.FirstOrDefault(item => item.Name == call.Query("attributeName"));
            return (typeLinkAttribute?.Measures ?? []).Select(measure => new GetOverrideTypeAndLinkAttrMeasurementOutputDto
            {
                TypeTypeLinkId = typeLink.Id,
                AttributeId = call.Pdm.Attribute(typeLinkAttribute!.Name).Id,
                AttributeName = typeLinkAttribute.Name,
                MeasureGuid = measure.Id.ToString(),
                MeasureIsDefault = measure.Default,
                IsOverride = true,
            }).ToList();
        });

        api.Get("ConfMetaData/get-type-states", call =>
            call.Pdm.TypeStates(call.Pdm.Type(call.Int("typeId"))).Select(state => new GetStateListOutputDto { Id = state.Id, Name = state.Name }).ToList());

        // The type links the type takes part in, as parent or child.
        api.Get("ConfMetaData/get-all-type-links", call =>
        {
            var type = call.Pdm.Type(call.Int("id"));
            return call.Pdm.TypeLinks.Where(item => item.Parent == type.Name || item.Child == type.Name).Select(typeLink =>
            {
                var linkType = call.Pdm.LinkType(typeLink.LinkType);
                return new GetAllTypeLinksOutputDto
                {
                    Id = typeLink.Id,
                    ParentTypeId = call.Pdm.Type(typeLink.Parent).Id,
                    ChildTypeId = call.Pdm.Type(typeLink.Child).Id,
                    LinkTypeId = linkType.Id,
                    IsQuantity = typeLink.IsQuantity ? 1 : 0,
                    OnCreateVersion = typeLink.OnCreateVersion,
                    OnCreateCopy = typeLink.OnCreateCopy,
                    IsStructural = typeLink.IsStructural ? 1 : 0,
                    ParentTypeName = typeLink.Parent,
                    ChildTypeName = typeLink.Child,
                    ChildTypeAlias = typeLink.Child,
                    LinkTypeName = linkType.Name,
                    LinkTypeAlias = linkType.Name,
                };
            }).ToList();
        });

        // The child types (document or not, as asked) objects of the type may link by the link type: Id the child type, TypeTypeId the type link.
        api.Post("ConfMetaData/get-type-types", call =>
        {
            var body = call.Body<GetTypeTypesInputDto>();
            var parent = call.Pdm.Type(body.TypeId);
            return call.Pdm.TypeLinks.Where(item => item.Parent == parent.Name && item.LinkType == body.LinkName && call.Pdm.Type(item.Child).IsDocument == body.IsDoc)
                .Select(item => new GetTypeTypesOutputDto { Id = call.Pdm.Type(item.Child).Id, TypeTypeId = item.Id }).ToList();
        });

        api.Get("Measure/get-attr-entitys", call =>
        {
            var attribute = call.Pdm.Attributes.FirstOrDefault(item => item.Id == call.Int("idAttr")) ?? throw PdmStore.NotFound($"No attribute has id {call.Int("idAttr")}.");
            return attribute.Measures.Select(measure => new GetAttrEntitysOutputDto { MeasureId = measure.Id.ToString(), Default = measure.Default ? 1 : 0 }).ToList();
        });

        api.Get("ExternalObjects/get-types-associations", call => call.Pdm.TypesAssociations);

        api.Get("OrgStructure/posts", call => call.Pdm.Organization.Posts.Select(item => new PostDto { Id = item.Id, SsoGuid = item.SsoGuid.ToString() }).ToList());

        api.Get("OrgStructure/units", call => call.Pdm.Organization.Units.Select(item => new UnitDto { Id = item.Id, SsoGuid = item.SsoGuid.ToString() }).ToList());

        api.Post("OrgStructure/users-by-sso-guids", call =>
        {
            var guids = SsoGuids(call);
            return call.Pdm.Organization.Users.Where(item => guids.Contains(item.SsoGuid)).Select(item => new UserDto { Id = item.Id, SsoGuid = item.SsoGuid }).ToList();
        });

        api.Post("OrgStructure/posts-by-sso-guids", call =>
        {
            var guids = SsoGuids(call);
            return call.Pdm.Organization.Posts.Where(item => guids.Contains(item.SsoGuid)).Select(item => new PostDto { Id = item.Id, SsoGuid = item.SsoGuid.ToString() }).ToList();
        });

        api.Post("OrgStructure/units-by-sso-guids", call =>
        {
            var guids = SsoGuids(call);
            return call.Pdm.Organization.Units.Where(item => guids.Contains(item.SsoGuid)).Select(item => new UnitDto { Id = item.Id, SsoGuid = item.SsoGuid.ToString() }).ToList();
        });

        api.Get("OrgStructure/roles-all-3", call => call.Pdm.Organization.Roles);
    }

    private static GetLinkListOutputDto ToDto(PdmLinkTypeSeed linkType) =>
        new() { Id = linkType.Id, Type = linkType.Orientation, Name = linkType.Name, InverseName = linkType.InverseName };

    private static HashSet<Guid> SsoGuids(PdmCall call) =>
        call.Body<GetObjectsBySsoRequestDto>().SsoGuids.Select(item => Guid.TryParse(item, out var guid) ? guid : Guid.Empty).ToHashSet();
}
