// Part of the stand-in for the document-management (PDM) server: the routes of files (File, Pdm),
// secondary views (SecondaryView), access rights (ObjectPrivileges), configurations
// (ObjectConfiguration) and effectivity (Effectivity).
using System.Globalization;
using System.Text.Json;
using Welletec.Vertical.Loodsman;

namespace StandInServer.Pdm;

public static partial class PdmRoutes
{
    private static void MapOther(RouteGroupBuilder api)
    {
        // A form: idDocument, fileName, directory, createdAt, modifiedAt and the file fileData; a file of the same name is replaced.
        api.Post("File/add", call =>
        {
            var form = call.Form ?? throw PdmStore.Bad("The request is not a form.");
            var version = call.Version(int.TryParse(form["idDocument"], out var id) ? id : 0);
            call.Writable(version);
            var upload = form.Files["fileData"] ?? throw PdmStore.Bad("The form has no file fileData.");
            using var content = new MemoryStream();
            upload.CopyTo(content);
            var name = form["fileName"].ToString();
            version.Files.RemoveAll(item => item.Name == name);
            version.Files.Add(new PdmFile
            {
                Id = call.Pdm.NewId(),
                Name = name,
                LocalName = form["directory"].ToString(),
                Created = Date(form["createdAt"]),
                Modified = Date(form["modifiedAt"]),
                Content = content.ToArray(),
            });
            call.Touch(version);
            return null;
        });

        api.Delete("File/delete", call =>
        {
            var body = call.Body<DeleteFileInputDto>();
            var version = call.Version(body.IdDocument);
            call.Writable(version);
            if (version.Files.RemoveAll(item => item.Name == body.FileName) == 0)
                throw PdmStore.NotFound($"The object {version.Id} has no file '{body.FileName}'.");
            call.Touch(version);
            return null;
        });

        // The bytes of a file of the version named by its type, product and version number.
        api.Get("Pdm/download-files", call =>
        {
            var version = call.FindVersion(call.Query("typeName"), call.Query("productName"), call.Query("versionNumber"));
            var path = call.Query("path");
            var file = version.Files.FirstOrDefault(item => item.Name == call.Query("fileName") && (path.Length == 0 || item.LocalName == path))
                       ?? throw PdmStore.NotFound($"The object {version.Id} has no file '{call.Query("fileName")}'.");
            return Results.File(file.Content, "application/octet-stream", file.Name);
        });

        api.Get("SecondaryView/revisions", call =>
        {
            var version = call.Version(call.Int("objectId"));
            return call.Data.SecondaryViews.Values.Where(item => item.ObjectId == version.Id).OrderBy(item => item.Id).Select(item => new SecondaryViewDto
            {
                Id = item.Id,
                ParentId = item.ParentId,
                Number = item.Number,
                UserId = item.UserId,
                UserName = call.Pdm.User(item.UserId).Login,
                DateOfCreate = item.Created,
                Extension = Path.GetExtension(item.FileName).TrimStart('.'),
            }).ToList();
        });

        // A form: objectId and the file; a new revision numbered after the object's last one (a revision has no parent view); its id.
        api.Post("SecondaryView/save-secondary-view", call =>
        {
            var form = call.Form ?? throw PdmStore.Bad("The request is not a form.");
            var version = call.Version(int.TryParse(form["objectId"], out var id) ? id : 0);
            var upload = form.Files.FirstOrDefault() ?? throw PdmStore.Bad("The form has no file.");
            using var content = new MemoryStream();
            upload.CopyTo(content);
            var previous = call.Data.SecondaryViews.Values.Where(item => item.ObjectId == version.Id).MaxBy(item => item.Id);
            var view = new PdmSecondaryView
            {
                Id = call.Pdm.NewId(),
                ObjectId = version.Id,
                Number = ((int.TryParse(previous?.Number, out var number) ? number : 0) + 1).ToString(CultureInfo.InvariantCulture),
                UserId = call.User.Id,
                Created = DateTimeOffset.UtcNow,
                FileName = upload.FileName,
                Content = content.ToArray(),
            };
            call.Data.SecondaryViews[view.Id] = view;
            return view.Id;
        });

        // The revision's bytes; an unknown revision gives an empty answer with no file name (what the client reads as not found).
        api.Get("SecondaryView/file", call =>
        {
            var view = call.Data.SecondaryViews.GetValueOrDefault(call.Int("id"));
            if (view is null)
                return Results.Bytes([], "application/octet-stream");
            return call.Bool("download") ? Results.File(view.Content, "application/octet-stream", view.FileName) : Results.Bytes(view.Content, "application/octet-stream");
        });

        // The rights on the versions: Id the user, post or unit (Type 0, 1, 2), AccessLevel 0-3.
        api.Get("ObjectPrivileges/get-info-about-versions-privileges-2", call =>
            call.Ints("ids").Distinct().Select(call.Version).SelectMany(version => version.Privileges)
                .Select(item => new GetInfoAboutVersionsPrivileges2OutputDto { Id = item.SubjectId, Type = item.SubjectType, AccessLevel = item.Access }).ToList());

        // Sets the rights of the subjects on the versions.
        api.Post("ObjectPrivileges/grant-rights-for-objects-2", call =>
        {
            foreach (var item in call.Body<GrantRightsForObjects2InputDto>().Objects)
            {
                var version = call.Version(item.VersionId);
                call.Writable(version);
                version.Privileges.RemoveAll(privilege => privilege.SubjectType == item.SubjectType && privilege.SubjectId == item.SubjectId);
                version.Privileges.Add(new PdmPrivilege { SubjectType = item.SubjectType, SubjectId = item.SubjectId, Access = item.Access });
            }
            return null;
        });

        api.Get("ObjectConfiguration/is-use-current-config", call => call.Session.UseCurrentConfig);

        api.Post("ObjectConfiguration/use-current-config", call =>
        {
            call.Session.UseCurrentConfig = call.Body<UseCurrentConfigInputDto>().UseCurrentConfig;
            return null;
        });

        // A new change group, given to the version when one is named; its id.
        api.Post("ObjectConfiguration/new-change-group-2", call =>
        {
            var body = call.Body<NewChangeGroup2InputDto>();
            var version = body.VersionId != 0 ? call.Version(body.VersionId) : null;
            if (version is not null)
                call.Writable(version);
            var group = new PdmChangeGroup { Id = call.Pdm.NewId(), Name = body.ChangeGroupName ?? string.Empty, Type = body.GroupType };
            call.Data.ChangeGroups[group.Id] = group;
            if (version is not null)
                version.ChangeGroups[group.Id] = false;
            return group.Id;
        });

        api.Post("ObjectConfiguration/set-change-group-for-obj", call =>
        {
            var body = call.Body<SetChangeGroupForObjInputDto>();
            var version = call.Version(body.VersionId);
            call.Writable(version);
            if (!call.Data.ChangeGroups.ContainsKey(body.ChangeGroupId))
                throw PdmStore.NotFound($"No change group has id {body.ChangeGroupId}.");
            version.ChangeGroups[body.ChangeGroupId] = body.IsBasic;
            return null;
        });

        api.Post("ObjectConfiguration/new-change-variant-2", call =>
        {
            var body = call.Body<NewChangeVariant2InputDto>();
            if (!call.Data.ChangeGroups.ContainsKey(body.ChangeGroupId))
                throw PdmStore.NotFound($"No change group has id {body.ChangeGroupId}.");
            var variant = new PdmVariant { Id = call.Pdm.NewId(), GroupId = body.ChangeGroupId, Name = body.ChangeVariantName, IsBasic = body.IsBasic };
            if (body.LinkFirstVariantId != 0)
                variant.LinkIds.Add(call.Link(body.LinkFirstVariantId).Id);
            call.Data.Variants[variant.Id] = variant;
            return variant.Id;
        });

        api.Post("ObjectConfiguration/add-member-to-change-variant", call =>
        {
            var body = call.Body<AddMemberToChangeVariantInputDto>();
            var variant = call.Data.Variants.GetValueOrDefault(body.ChangeVariantId) ?? throw PdmStore.NotFound($"No change variant has id {body.ChangeVariantId}.");
            if (!variant.LinkIds.Contains(call.Link(body.LinkId).Id))
                variant.LinkIds.Add(body.LinkId);
            return null;
        });

        // ObjectConfigurationPassToParameterTypes 1: a change group (with its variants), 2: a variant.
        api.Delete("ObjectConfiguration/del-config-variant", call =>
        {
            var body = call.Body<DelConfigVariantInputDto>();
            switch (body.ObjectConfigurationPassToParameterTypes)
            {
                case 1:
                    if (!call.Data.ChangeGroups.Remove(body.ItemId))
                        throw PdmStore.NotFound($"No change group has id {body.ItemId}.");
                    foreach (var variant in call.Data.Variants.Values.Where(item => item.GroupId == body.ItemId).ToList())
                        call.Data.Variants.Remove(variant.Id);
                    foreach (var version in call.Data.Versions.Values)
                        version.ChangeGroups.Remove(body.ItemId);
                    break;
                case 2:
                    if (!call.Data.Variants.Remove(body.ItemId))
                        throw PdmStore.NotFound($"No change variant has id {body.ItemId}.");
                    break;
                default:
                    throw PdmStore.Bad($"The item type {body.ObjectConfigurationPassToParameterTypes} is not supported.");
            }
            return null;
        });

        api.Get("Effectivity/get-effs", call => call.Pdm.Effectivity.Effs);

        api.Get("Effectivity/get-eff-rules", call => call.Pdm.Effectivity.Rules.Select(item => new GetEffRulesOutputDto { Id = item.Id, Name = item.Name }).ToList());

        api.Get("Effectivity/get-rule-params", call => call.Request.Query.ContainsKey("ruleId")
            ? Rule(call, call.Int("ruleId")).Params
            : call.Pdm.Effectivity.Rules.SelectMany(item => item.Params).ToList());

        api.Get("Effectivity/get-rule-components", call => Rule(call, call.Int("ruleId")).Components.Select(item => new GetRuleComponentsOutputDto { Id = item.Id }).ToList());

        api.Get("Effectivity/get-rule-component-params", call =>
            call.Pdm.Effectivity.Rules.SelectMany(item => item.Components).FirstOrDefault(item => item.Id == call.Int("ruleComponentId"))?.Params
            ?? throw PdmStore.NotFound($"No rule component has id {call.Int("ruleComponentId")}."));

        // The versions of the product that satisfy the rule.
        api.Post("Effectivity/check-object-by-eff-rule", call =>
        {
            var body = call.Body<CheckObjectByEffRuleInputDto>();
            var rule = body.RuleId > 0 ? Rule(call, body.RuleId) : null;
            return call.Family(call.Pdm.Type(body.TypeName).Id, body.Product).Where(version => Satisfies(call, rule, body.QuickParamValues, version))
                .Select(version => new CheckObjectByEffRuleOutputDto { VersionId = version.Id, RuleStringId = body.RuleId }).ToList();
        });

        // The objects linked to the version by the down (to children, LinkDirection 0) and up (to parents, 1) link types named (joined by \u0001);
        // per link, the versions of the linked product that satisfy the rule (with no rule: the linked version itself).
        api.Post("Effectivity/get-dynamic-linked-objects", call =>
        {
            var body = call.Body<GetDynamicLinkedObjectsInputDto>();
            var version = call.Version(body.VersionId);
            var rule = body.RuleId > 0 ? Rule(call, body.RuleId) : null;
            var down = body.VerticalDownLinkTypes.Split('\u0001', StringSplitOptions.RemoveEmptyEntries).ToHashSet();
            var up = body.VerticalUpLinkTypes.Split('\u0001', StringSplitOptions.RemoveEmptyEntries).ToHashSet();
            return Linked(call, version.Id, false, null).Where(pair => down.Contains(call.Pdm.LinkType(pair.Link.LinkTypeId).Name)).Select(pair => (pair.Link, pair.Other, Direction: 0))
                .Concat(Linked(call, version.Id, true, null).Where(pair => up.Contains(call.Pdm.LinkType(pair.Link.LinkTypeId).Name)).Select(pair => (pair.Link, pair.Other, Direction: 1)))
                .Select(item =>
                {
                    var passed = rule is null ? [item.Other] : call.Family(item.Other.TypeId, item.Other.Product).Where(other => Satisfies(call, rule, body.QuickParamValues, other)).ToList();
                    return new GetDynamicLinkedObjectsOutputDto
                    {
                        LinkId = item.Link.Id,
                        LinkTypeId = item.Link.LinkTypeId,
                        LinkDirection = item.Direction,
                        TypeId = item.Other.TypeId,
                        MainID = item.Other.MainId,
                        Product = item.Other.Product,
                        Versions = string.Join(',', passed.Select(other => other.Version)),
                        IdVersions = string.Join(',', passed.Select(other => other.Id)),
                        PassedVersions = passed.Count,
                        LinkedVersionId = item.Other.Id,
                        IdState = item.Other.StateId,
                        AccessLevel = call.Access(item.Other),
                        IdLock = item.Other.IdLock,
                    };
                }).ToList();
        });
    }

    private static DateTime Date(string? text) =>
        DateTimeOffset.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out var date) ? date.UtcDateTime : DateTime.UtcNow;

    private static PdmRuleSeed Rule(PdmCall call, int id) =>
        call.Pdm.Effectivity.Rules.FirstOrDefault(item => item.Id == id) ?? throw PdmStore.NotFound($"No effectivity rule has id {id}.");

    /// <summary>
    /// Whether the version satisfies the rule (none: any version does): for each parameter, a state
    /// (ParamType 0) or an attribute (1) must have the value of the quick parameter of the same type
    /// and name ([type, name, value, any]; a state's comes with an empty name; any 1 takes every
    /// value) or else the parameter's default.
    /// </summary>
    private static bool Satisfies(PdmCall call, PdmRuleSeed? rule, IEnumerable<object> quickParams, PdmVersion version)
    {
        if (rule is null)
            return true;
        var quick = quickParams.OfType<JsonElement>().Where(item => item.ValueKind == JsonValueKind.Array && item.GetArrayLength() >= 4)
            .Select(item => (Type: PdmCall.Text(item[0]), Name: PdmCall.Text(item[1]), Value: PdmCall.Text(item[2]), Any: PdmCall.Text(item[3]) == "1"))
            .ToList();
        return rule.Params.All(parameter =>
        {
            var given = quick.FirstOrDefault(item => item.Type == parameter.ParamType.ToString(CultureInfo.InvariantCulture) && item.Name == (parameter.ParamType == 0 ? string.Empty : parameter.ParamName));
            if (given.Any)
                return true;
            var value = given.Name is null ? parameter.DefaultValue : given.Value;
            var actual = parameter.ParamType == 0
                ? call.Pdm.State(version.StateId).Name
                : call.Values(version).FirstOrDefault(item => item.Attribute.Name == parameter.ParamName).Value?.Value ?? string.Empty;
            return actual == value;
        });
    }
}
