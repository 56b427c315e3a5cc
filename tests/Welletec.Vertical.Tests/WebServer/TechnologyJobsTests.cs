using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using System.Text.Json.Nodes;
using WebResources = Welletec.Vertical.Web.Server.Resources;

namespace Welletec.Vertical.Tests.WebServer;

/// <summary>
/// The technology jobs of the web server (api/technologies, api/client/technologies,
/// api/variative-technologies) through its host against the stand-in, on the shipped model (its
/// constants, variant options and numerator of the operations) restored and imported by the admin
/// actions; objects and links are made through api/objects/create and api/links/create.
/// </summary>
public class TechnologyJobsTests(ServerFixture server) : IClassFixture<ServerFixture>
{
    private HttpClient _Admin = null!;

    private JsonObject _Model = null!;

    private async Task<(HttpStatusCode Status, JsonNode? Body)> SendAsync(string path, object? body, object? context = null, HttpClient? client = null)
    {
        using var request = new HttpRequestMessage(HttpMethod.Post, path) { Content = JsonContent.Create(body) };
        if (context != null)
            request.Headers.Add("tech-data-context", JsonSerializer.Serialize(context));
        var answer = await (client ?? _Admin).SendAsync(request);
        var text = await answer.Content.ReadAsStringAsync();
        return (answer.StatusCode, text.Length == 0 ? null : JsonNode.Parse(text));
    }

    private async Task<JsonNode?> PostAsync(string path, object? body, object? context = null, HttpClient? client = null)
    {
        var (status, answer) = await SendAsync(path, body, context, client);
        Assert.True(status is HttpStatusCode.OK or HttpStatusCode.NoContent, $"{path}: {status} {answer}");
        return answer;
    }

    private int Id(string part, string name) => (int)_Model[part]!.AsArray().First(item => (string?)item!["name"] == name)!["id"]!;

    private int Tech => Id("types", "Технология");

    /// <summary>Restores and imports the shipped model; its ids are read back for the calls.</summary>
    private async Task ConfigureAsync()
    {
        _Admin = await server.LoginAsync();
        Assert.Equal("2", (await ServerFixture.RunActionAsync(_Admin, ServerFixture.RestoreModelAction)).GetProperty("state").ToString());
        Assert.Equal("2", (await ServerFixture.RunActionAsync(_Admin, ServerFixture.ImportModelAction)).GetProperty("state").ToString());
        _Model = (await PostAsync("api/model/get-all", null))!.AsObject();
    }

    private async Task<int> CreateAsync(string type, string name, HttpClient? client = null) =>
        (int)(await PostAsync("api/objects/create", new { typeId = Id("types", type), name }, client: client))!["id"]!;

    /// <summary>Links made with the parent technology as the context, which the numerator renumbering them needs.</summary>
    private async Task<List<int>> LinkAsync(int parent, string linkType, params int[] children) =>
        (await PostAsync("api/links/create", new { parentId = parent, childIds = children, linkTypeId = Id("links", linkType) }, new { objectId = parent }))!["links"]!
            .AsArray().Select(item => (int)item!["id"]!).ToList();

    /// <summary>A checkout of the document-management server (holding the named version, if any), as its clients make it.</summary>
    private async Task<int> CheckOutAsync(string query = "", HttpClient? client = null)
    {
        using var standIn = server.PdmClient(client ?? _Admin);
        return int.Parse((await standIn.GetStringAsync("api/v4/CheckOut/check-out" + query)).Trim('"'));
    }

    private static List<int> Ids(JsonNode? list) => list!.AsArray().Select(item => (int)item!["id"]!).ToList();

    [Fact]
    public async Task TechnologyIsFilledFromTemplateRenumberedAndUnlinked()
    {
        await ConfigureAsync();
        // A template: a technology made for a part, with two operations. A single technology: a
        // variant of a prototype made for another part.
        var template = await CreateAsync("Технология", "Т1-Шаблон");
        int op10 = await CreateAsync("Операция", "Оп-010"), op20 = await CreateAsync("Операция", "Оп-020");
        await LinkAsync(template, "Состоит из ...", op10, op20);
        await LinkAsync(template, "Изготовление ДСЕ", await CreateAsync("ДСЕ", "Деталь-1"));
        var prototype = await CreateAsync("Технология", "Т1-Прототип");
        var target = await CreateAsync("Технология", "Т1-Цель");
        var part = await CreateAsync("ДСЕ", "Деталь-2");
        await LinkAsync(prototype, "Изготовление ДСЕ", part);
        await LinkAsync(target, "Изготовление ДСЕ", part);
        var variantLink = (await LinkAsync(prototype, "Вариант", target)).Single();

        var all = (await PostAsync("api/technologies/get-all", "Т1-*"))!.AsArray();
        Assert.Equal(new[] { prototype, target, template }.Order(), Ids(all).Order());
        Assert.Equal(1, (int)all.First(item => (int)item!["id"]! == template)!["templatedType"]!);
        Assert.Equal(2, (int)(await PostAsync("api/technologies/get-by-id", target))!["templatedType"]!);
        // The parts of a single technology: its prototype first (as the template), then its variants.
        var parts = (await PostAsync($"api/technologies/{target}/get-templated-parts", null))!.AsArray();
        Assert.Equal([prototype, target], Ids(parts));
        Assert.Equal([1, 2], parts.Select(item => (int)item!["templatedType"]!));
        Assert.Equal(variantLink, (int)parts[1]!["linkId"]!);

        // In a checkout the target is filled with copies of the template's operations.
        var context = new { checkoutId = await CheckOutAsync(), objectId = target, typeId = Tech };
        var filled = await PostAsync($"api/technologies/{target}/fill-structure-by-template", template, context);
        Assert.Empty(filled!["descriptions"]!.AsArray());
        var links = filled["links"]!.AsArray().ToDictionary(item => (int)item!["id"]!, item => (int)item!["objectId2"]!);
        Assert.Equal([template], (await PostAsync("api/technologies/get-by-id", target, context))!["connectedTechnologies"]!.AsArray().Select(item => (int)item!));
        var operations = (await PostAsync($"api/technologies/{target}/get-all-operations", null, context))!.AsArray();
        Assert.Equal(links.Values.Order(), Ids(operations).Order());
        Assert.Equal(["Оп-010", "Оп-020"], operations.Select(item => ((string)item!["name"]!)[..6]));

        // The numerator numbers the operations' order from 5 by 5; the operations then come in that order.
        Assert.Equal(HttpStatusCode.NoContent, (await SendAsync($"api/technologies/{target}/renumerate-children-by-types", Array.Empty<object>(), context)).Status);
        await PostAsync($"api/technologies/{target}/renumerate-children-by-types", new[] { new { numeratorId = 1, filter = "" } }, context);
        var order = new Dictionary<int, int>();
        foreach (var (link, operation) in links)
            order[operation] = (int)(await PostAsync($"api/links/{link}/attributes/get-by-names", new[] { "Порядок" }, context))![0]!["value"]!["value"]!;
        Assert.Equal([5, 10], order.Values.Order());
        Assert.Equal(order.OrderBy(item => item.Value).Select(item => item.Key), Ids(await PostAsync($"api/technologies/{target}/get-all-operations", null, context)));

        // Unlinking with deletion removes the copied operations and the link to the template.
        var deleted = (await PostAsync($"api/technologies/{target}/unlink-from-template", true, context))!.AsArray();
        Assert.Equal(links.Values.Order(), deleted.Select(item => (int)item!["object"]!["id"]!).Order());
        Assert.All(deleted, item => Assert.True((bool)item!["wasDelete"]!));
        Assert.Empty((await PostAsync("api/technologies/get-by-id", target, context))!["connectedTechnologies"]!.AsArray());
        Assert.Empty((await PostAsync($"api/technologies/{target}/get-all-operations", null, context))!.AsArray());
    }

    [Fact]
    public async Task VariantIsCreatedFromPrototypeAndItsObjectsChangedExcludedAndRestored()
    {
        await ConfigureAsync();
        // The states by variants take the variant's first child changed after the original: the
        // parts and the other operation are older than the operation that is changed.
        int part1 = await CreateAsync("ДСЕ", "Вал-1"), part2 = await CreateAsync("ДСЕ", "Вал-2");
        var prototype = await CreateAsync("Технология", "ВТП");
        int op40 = await CreateAsync("Операция", "Оп-040"), op30 = await CreateAsync("Операция", "Оп-030");
        var prototypeLinks = await LinkAsync(prototype, "Состоит из ...", op30, op40);
        await LinkAsync(prototype, "Изготовление ДСЕ", part1, part2);

        var created = (await PostAsync($"api/variative-technologies/prototypes/{prototype}/variants/create", new[] { new { dseId = part1 } }))!.AsArray();
        Assert.Empty(created[0]!["errorsMessages"]!.AsArray());
        Assert.Equal("ВТП-Вал-1", (string?)created[0]!["object"]!["name"]);
        var variant = (int)created[0]!["object"]!["id"]!;
        // The variant is a single technology of the prototype (a template), with the prototype's operations.
        Assert.Equal(2, (int)(await PostAsync("api/technologies/get-by-id", variant))!["templatedType"]!);
        Assert.Equal(1, (int)(await PostAsync("api/technologies/get-by-id", prototype))!["templatedType"]!);
        async Task<Dictionary<int, int>> ChildrenAsync() => (await PostAsync($"api/objects/{variant}/children/get-all", new { filter = "" }, new { objectId = variant, typeId = Tech }))!
            .AsArray().Where(item => (int)item!["sourceObject"]!["typeId"]! == Id("types", "Операция"))
            .ToDictionary(item => (int)item!["sourceObject"]!["id"]!, item => (int)item!["linkId"]!);
        var children = await ChildrenAsync();
        Assert.Equal(new[] { op30, op40 }.Order(), children.Keys.Order());

        // Changing an operation in the variant puts a copy in its place; the prototype lists it as changed.
        var changed = (await PostAsync($"api/variative-technologies/variants/{variant}/change-object", children[op30]))!.AsArray().Single();
        var copy = (int)changed!["objectId"]!;
        Assert.Equal(new[] { copy, op40 }.Order(), (await ChildrenAsync()).Keys.Order());
        var changedObjects = (await PostAsync($"api/variative-technologies/prototypes/{prototype}/get-changed-objects", prototypeLinks[0]))!.AsArray();
        Assert.Equal([copy], changedObjects.Select(item => (int)item!["sourceObject"]!["id"]!));
        Assert.StartsWith("Оп-030", (string?)changedObjects[0]!["sourceObject"]!["name"]);
        var states = (await PostAsync($"api/variative-technologies/prototypes/{prototype}/get-object-states-by-variants", new { linkId = prototypeLinks[0], variantsIds = new[] { variant } }))!.AsArray();
        Assert.Equal(1, (int)states.Single()!["templatedState"]!);
        Assert.Equal((int)changed["linkId"]!, (int)states.Single()!["linkId"]!);
        Assert.Equal(HttpStatusCode.UnprocessableEntity, (await SendAsync($"api/variative-technologies/variants/{variant}/change-object", (int)changed["linkId"]!)).Status);

        // Excluding takes the other operation out of the variant; restoring its prototype link brings it back.
        await PostAsync($"api/variative-technologies/variants/{variant}/exclude-object", children[op40]);
        Assert.Equal([copy], (await ChildrenAsync()).Keys);
        var restored = await PostAsync($"api/variative-technologies/variants/{variant}/restore-object", prototypeLinks[1]);
        Assert.Equal(op40, (int)restored!["objectId2"]!);
        Assert.Equal(new[] { copy, op40 }.Order(), (await ChildrenAsync()).Keys.Order());

        // An operation linked into the prototype, in the prototype's context, is copied into the
        // variant: the variant lists it, and its state by variants is Original there, not excluded.
        var op50 = await CreateAsync("Операция", "Оп-050");
        var added = (int)(await PostAsync("api/links/create", new { parentId = prototype, childIds = new[] { op50 }, linkTypeId = Id("links", "Состоит из ...") }, new { objectId = prototype, typeId = Tech }))!["links"]![0]!["id"]!;
        var variantLink = (await ChildrenAsync())[op50];
        var state = (await PostAsync($"api/variative-technologies/prototypes/{prototype}/get-object-states-by-variants", new { linkId = added, variantsIds = new[] { variant } }))!.AsArray().Single();
        Assert.Equal(variantLink, (int)state!["linkId"]!);
        Assert.Equal(0, (int)state["templatedState"]!);
    }

    [Fact]
    public async Task ObjectStatesByVariantsTellChangedAndNotChanged()
    {
        await ConfigureAsync();
        // A variant's children changed after the original count as changed: the parts and the
        // other operation are made before it.
        var parts = new List<int> { await CreateAsync("ДСЕ", "СВ-1"), await CreateAsync("ДСЕ", "СВ-2"), await CreateAsync("ДСЕ", "СВ-3") };
        int op20 = await CreateAsync("Операция", "СВ-020"), op10 = await CreateAsync("Операция", "СВ-010");
        var prototype = await CreateAsync("Технология", "СВ");
        var link = (await LinkAsync(prototype, "Состоит из ...", op10, op20))[0];
        var variants = new List<int>();
        foreach (var part in parts)
            variants.Add((int)(await PostAsync($"api/variative-technologies/prototypes/{prototype}/variants/create", new[] { new { dseId = part } }))![0]!["object"]!["id"]!);
        async Task<int> LinkOf(int variant) => (int)(await PostAsync($"api/objects/{variant}/children/get-all", new { filter = "" }, new { objectId = variant, typeId = Tech }))!
            .AsArray().Single(item => (int)item!["sourceObject"]!["id"]! == op10)!["linkId"]!;
        var changed = (await PostAsync($"api/variative-technologies/variants/{variants[0]}/change-object", await LinkOf(variants[0])))!.AsArray().Single();
        await PostAsync($"api/variative-technologies/variants/{variants[2]}/exclude-object", await LinkOf(variants[2]));

        var states = (await PostAsync($"api/variative-technologies/prototypes/{prototype}/get-object-states-by-variants", new { linkId = link, variantsIds = variants }))!.AsArray();
        // Changed with the copy's link, untouched Original, and where the object was excluded NotChanged (Original).
        Assert.Equal([1, 0, 0], states.Select(item => (int)item!["templatedState"]!));
        Assert.Equal((int)changed["linkId"]!, (int)states[0]!["linkId"]!);
    }

    [Fact]
    public async Task CollectiveDevelopmentClimbsFromTheUsersOperationWithAChildToTheTechnology()
    {
        await ConfigureAsync();
        // Admin's technology, which the user may read only, holds an operation with a material under it.
        var technology = await CreateAsync("Технология", "ТП-Коллектив");
        var operation = await CreateAsync("Операция", "Оп-Коллектив");
        await LinkAsync(technology, "Состоит из ...", operation);
        await LinkAsync(operation, "Состоит из ...", await CreateAsync("Материал", "М-Коллектив"));
        await PostAsync($"api/objects/{technology}/permissions/update-by-guids", new[] { new { key = ServerFixture.UserGuid, value = 1 } });
        using var user = await server.LoginAsync("user", "user");
        var checkout = await CheckOutAsync("?typeName=Операция&productName=Оп-Коллектив&versionNumber=1", user);

        // The search climbs from the operation through its parents; a fault fails here instead of hanging.
        using var limit = new CancellationTokenSource(TimeSpan.FromSeconds(30));
        using var answer = await user.PostAsync("api/client/technologies/get-all-in-work", JsonContent.Create<object?>(null), limit.Token);
        var collective = JsonNode.Parse(await answer.Content.ReadAsStringAsync(limit.Token))!["collectiveDevelopTechnologies"]!.AsArray().Single()!;
        Assert.Equal((technology, checkout), ((int)collective["id"]!, (int)collective["objectCheckoutId"]!));
    }

    [Fact]
    public async Task ClientListsTechnologiesInWorkAndKeepsRecentOnes()
    {
        await ConfigureAsync();
        var technology = await CreateAsync("Технология", "ТП-В-работе");
        // An operation of another user, under another technology, is in the admin's checkout too:
        // the search for collective development walks from it to its technology.
        using var user = await server.LoginAsync("user", "user");
        var foreign = await CreateAsync("Операция", "Оп-чужая", user);
        await LinkAsync(await CreateAsync("Технология", "ТП-Чужая"), "Состоит из ...", foreign);
        Assert.Empty((await PostAsync("api/client/technologies/get-all-in-work", null))!["inWork"]!.AsArray());
        var checkout = await CheckOutAsync("?typeName=Технология&productName=ТП-В-работе&versionNumber=1");
        await CheckOutAsync("?typeName=Операция&productName=Оп-чужая&versionNumber=1");

        var inWork = await PostAsync("api/client/technologies/get-all-in-work", null);
        var technologyInWork = inWork!["inWork"]!.AsArray().Single();
        Assert.Equal(technology, (int)technologyInWork!["id"]!);
        Assert.Equal(checkout, (int)technologyInWork["checkoutId"]!);
        Assert.NotNull((string?)technologyInWork["checkoutDate"]);
        // The other user's technology is fully accessible to the admin: no collective development.
        Assert.Empty(inWork["collectiveDevelopTechnologies"]!.AsArray());
        // The admin's checkouts are not the user's work.
        Assert.Empty((await PostAsync("api/client/technologies/get-all-in-work", null, client: user))!["inWork"]!.AsArray());

        // The recent list goes to the user's profile and back, in its order; the users' lists are apart.
        Assert.Empty((await PostAsync("api/client/technologies/get-recent", null))!.AsArray());
        var recent = new[]
        {
            new { displayName = "ТП-В-работе", location = $"technologies/{technology}", thumbnail = "", isPinned = true, customData = new Dictionary<string, string> { ["id"] = technology.ToString() } },
            new { displayName = "ТП-Чужая", location = "technologies/0", thumbnail = "", isPinned = false, customData = new Dictionary<string, string>() },
        };
        await PostAsync("api/client/technologies/set-recent", recent);
        Assert.Equal(JsonSerializer.SerializeToNode(recent)!.ToJsonString(), (await PostAsync("api/client/technologies/get-recent", null))!.ToJsonString());
        Assert.Empty((await PostAsync("api/client/technologies/get-recent", null, client: user))!.AsArray());
        await PostAsync("api/client/technologies/set-recent", recent.Take(1));
        Assert.Single((await PostAsync("api/client/technologies/get-recent", null))!.AsArray());
    }

    [Fact]
    public async Task TechnologyJobsRefuseWhatTheirChecksRefuse()
    {
        await ConfigureAsync();
        var plain = await CreateAsync("Технология", "ТП-Обычная");
        var operation = await CreateAsync("Операция", "Оп-Ошибка");
        var template = await CreateAsync("Технология", "ТП-Ш-Ошибка");
        var part = await CreateAsync("ДСЕ", "Деталь-Ошибка");
        var partLink = (await LinkAsync(template, "Изготовление ДСЕ", part)).Single();
        var context = new { checkoutId = await CheckOutAsync(), objectId = plain, typeId = Tech };
        async Task<string?> Expect(HttpStatusCode status, string path, object? body, object? withContext = null)
        {
            var (answer, problem) = await SendAsync(path, body, withContext);
            Assert.True(answer == status, $"{path}: {answer} {problem}");
            return (string?)problem?["detail"];
        }

        // api/technologies: unknown objects, objects that are no technologies, a technology made from no template.
        await Expect(HttpStatusCode.NotFound, "api/technologies/get-by-id", 0);
        await Expect(HttpStatusCode.NotFound, "api/technologies/get-by-id", 99999);
        Assert.Equal(WebResources.ThisObjectIsNotTechnology, await Expect(HttpStatusCode.BadRequest, "api/technologies/get-by-id", operation));
        await Expect(HttpStatusCode.BadRequest, $"api/technologies/{operation}/get-templated-parts", null);
        await Expect(HttpStatusCode.NotFound, "api/technologies/99999/get-templated-parts", null);
        Assert.Empty((await PostAsync($"api/technologies/{plain}/get-templated-parts", null))!.AsArray());
        await Expect(HttpStatusCode.NotFound, "api/technologies/99999/get-all-operations", null, context);
        await Expect(HttpStatusCode.NotFound, "api/technologies/99999/renumerate-children-by-types", Array.Empty<object>(), context);
        await Expect(HttpStatusCode.NotFound, "api/technologies/99999/unlink-from-template", false, context);
        await Expect(HttpStatusCode.UnprocessableEntity, $"api/technologies/{operation}/unlink-from-template", false, context);
        Assert.Equal(WebResources.ObjectNotCreatedByTechnology, await Expect(HttpStatusCode.UnprocessableEntity, $"api/technologies/{plain}/unlink-from-template", false, context));

        // Filling: onto itself, from nothing, from a technology that is no template, into one that
        // is no single technology, into a single one outside a checkout, from a template that has variants.
        Assert.Equal(WebResources.TemplateEqualsToTarget, await Expect(HttpStatusCode.UnprocessableEntity, $"api/technologies/{plain}/fill-structure-by-template", plain, context));
        await Expect(HttpStatusCode.NotFound, $"api/technologies/{plain}/fill-structure-by-template", 99999, context);
        Assert.Equal(WebResources.TemplateTechnologyExpected, await Expect(HttpStatusCode.UnprocessableEntity, $"api/technologies/{template}/fill-structure-by-template", plain, context));
        Assert.Equal(string.Format(WebResources.SingleTechnologyExpected, "ТП-Обычная"), await Expect(HttpStatusCode.UnprocessableEntity, $"api/technologies/{plain}/fill-structure-by-template", template, context));
        var otherTemplate = await CreateAsync("Технология", "ТП-Ш-Ошибка-2");
        await LinkAsync(otherTemplate, "Изготовление ДСЕ", part);
        var single = (int)(await PostAsync($"api/variative-technologies/prototypes/{template}/variants/create", new[] { new { dseId = part } }))![0]!["object"]!["id"]!;
        Assert.Equal(WebResources.ObjectIsReadonly, await Expect(HttpStatusCode.UnprocessableEntity, $"api/technologies/{single}/fill-structure-by-template", otherTemplate));
        var singleContext = new { checkoutId = await CheckOutAsync(), objectId = single, typeId = Tech };
        Assert.Equal(WebResources.TechnologyInstanseDetected, await Expect(HttpStatusCode.UnprocessableEntity, $"api/technologies/{single}/fill-structure-by-template", template, singleContext));

        // api/variative-technologies: unknown prototypes, parts and links; a part of a type no
        // technology is made for; a variant made twice; changes and restores outside a variant.
        await Expect(HttpStatusCode.NotFound, "api/variative-technologies/prototypes/99999/variants/create", new[] { new { dseId = part } });
        await Expect(HttpStatusCode.NotFound, $"api/variative-technologies/prototypes/{template}/variants/create", new[] { new { dseId = 99999 } });
        await Expect(HttpStatusCode.UnprocessableEntity, $"api/variative-technologies/prototypes/{template}/variants/create", new[] { new { dseId = operation } });
        var twice = (await PostAsync($"api/variative-technologies/prototypes/{template}/variants/create", new[] { new { dseId = part } }))!.AsArray().Single();
        Assert.Contains("ТП-Ш-Ошибка-Деталь-Ошибка", (string?)twice!["errorsMessages"]![0]);
        await Expect(HttpStatusCode.NotFound, $"api/variative-technologies/variants/{single}/change-object", 99999);
        Assert.Equal(WebResources.TechnologyIsNotSingle, await Expect(HttpStatusCode.UnprocessableEntity, $"api/variative-technologies/variants/{template}/change-object", partLink));
        await Expect(HttpStatusCode.NotFound, $"api/variative-technologies/variants/{single}/exclude-object", 99999);
        await Expect(HttpStatusCode.NotFound, "api/variative-technologies/variants/99999/restore-object", partLink);
        Assert.Equal(WebResources.TechnologyIsNotSingle, await Expect(HttpStatusCode.UnprocessableEntity, $"api/variative-technologies/variants/{plain}/restore-object", partLink));
        await Expect(HttpStatusCode.NotFound, $"api/variative-technologies/variants/{single}/restore-object", 99999);
        await Expect(HttpStatusCode.NotFound, $"api/variative-technologies/prototypes/{template}/get-changed-objects", 99999);
        await Expect(HttpStatusCode.NotFound, $"api/variative-technologies/prototypes/{template}/get-object-states-by-variants", new { linkId = 99999, variantsIds = new[] { single } });
    }
}
