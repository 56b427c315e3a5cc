/*
 * Drives the web server's model, global and user settings, session and admin-action endpoints end
 * to end, with clients logged in through the shared ServerFixture. Each test logs in an
 * administrator and often a plain user. Several tests first open a SignalR hub connection, so the
 * notifications an endpoint sends can be read back in order from a channel. Model checks drop the
 * server's in-memory cache entry before reading, so the values compared come from the stored
 * profile. The fixture instance is shared by the whole class, so tests that need the model run the
 * restore-model action themselves.
 */
using System.Net;
using System.Net.Http.Json;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Channels;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.DependencyInjection;

namespace Welletec.Vertical.Tests.WebServer;

/// <summary>
/// The model, configuration, session and admin-action jobs of the web server, run through its host
/// against the stand-in with tokens from the stand-in's login. The model reaches the profile
/// through the admin actions themselves.
/// </summary>
public class ModelAndSettingsJobsTests(ServerFixture server) : IClassFixture<ServerFixture>
{
    /// <summary>
    /// Action ids used only in this class; the restore-model, import-model and restore-settings ids
    /// come from the fixture.
    /// </summary>
    private const string RestorePresentationModelsAction = "A27B1F0C-9D23-4B41-B0AB-1F6F1E6D7C92";
    private const string RestoreTreeConfigurationsAction = "7f3c1c4e-8b7c-4a1e-9d57-2e32c8f0ac91";

    /// <summary>The PDM database of the stand-in's products kit: the model's key in the profile.</summary>
    private const string Database = "Vertical";

    /// <summary>
    /// Sends the body as JSON, or an empty object when none is given, and parses the answer. An
    /// empty response body would make the parse throw, so this helper only suits endpoints that
    /// return JSON.
    /// </summary>
    private static async Task<JsonNode> PostAsync(HttpClient client, string path, object? body = null)
    {
        var answer = await client.PostAsJsonAsync(path, body ?? new { });
        // Fails with the path, the status and the raw body, so a failed call shows the server's
        // own error text.
        Assert.True(answer.IsSuccessStatusCode, $"{path}: {answer.StatusCode} {await answer.Content.ReadAsStringAsync()}");
        return JsonNode.Parse(await answer.Content.ReadAsStringAsync())!;
    }

    /// <summary>
    /// Runs the action through the fixture and returns its "state" property as text, which the
    /// tests compare with "2".
    /// </summary>
    private static async Task<string> StateAsync(HttpClient admin, string action)
        => (await ServerFixture.RunActionAsync(admin, action)).GetProperty("state").ToString();

    /// <summary>Drops the web server's cached model, so the next read comes from the profile.</summary>
    private void ForgetCachedModel() => server.Services.GetRequiredService<IMemoryCache>().Remove($"Model:{Database}");

    /// <summary>A hub connection carrying the client's token; its messages go to the returned channel.</summary>
    private async Task<(HubConnection, Channel<JsonElement>)> ConnectHubAsync(HttpClient client)
    {
        // The token provider reads the client's Authorization header whenever the hub asks, so the
        // hub connects as the same user as the HTTP client.
        var hub = new HubConnectionBuilder()
            .WithUrl(new Uri(server.ServerAddress, "api/notifications"),
                options => options.AccessTokenProvider = () => Task.FromResult(client.DefaultRequestHeaders.Authorization?.Parameter))
            .Build();
        var messages = Channel.CreateUnbounded<JsonElement>();
        // Only the second argument of ReceiveMessage is kept. Writing to an unbounded channel does
        // not block the handler, and messages queue in arrival order until a test reads them.
        hub.On<string, JsonElement>("ReceiveMessage", (sender, message) => messages.Writer.TryWrite(message));
        // The handler is registered before the start, so a message sent right after connecting is
        // not lost.
        await hub.StartAsync();
        // The caller owns the connection and disposes it.
        return (hub, messages);
    }

    /// <summary>
    /// Waits at most 30 seconds for the next queued message, so a notification that never comes
    /// fails with a timeout instead of hanging the test.
    /// </summary>
    private static async Task<JsonElement> NextMessageAsync(Channel<JsonElement> messages)
        => await messages.Reader.ReadAsync().AsTask().WaitAsync(TimeSpan.FromSeconds(30));

    /// <summary>
    /// The settings update endpoints take the document as raw text, so it is sent as text/plain
    /// rather than serialized again.
    /// </summary>
    private static StringContent Text(string text) => new(text, Encoding.UTF8, "text/plain");

    /// <summary>
    /// Unlike PostAsync, this does not check the status first, so a failed call surfaces as a parse
    /// error or a missing property.
    /// </summary>
    private static async Task<JsonNode> ReadTextAsync(HttpClient client, string path)
        => JsonNode.Parse(await (await client.PostAsJsonAsync(path, new { })).Content.ReadAsStringAsync())!;

    /// <summary>
    /// Runs every admin action in turn and checks what each one stores and announces, then covers
    /// stopping, unknown ids and the non-admin refusal.
    /// </summary>
    [Fact]
    public async Task AdminActionsRestoreAndImportIntoTheProfileAndNotifyTheHub()
    {
        using var admin = await server.LoginAsync();
        var (hub, messages) = await ConnectHubAsync(admin);
        // The hub is disposed when the test ends, whether it passes or fails.
        await using var _ = hub;

        // The server lists exactly five admin actions.
        Assert.Equal(5, (await PostAsync(admin, "api/admin/actions/get-all")).AsArray().Count);

        // The shipped model is stored and merged with the document-management metadata by the
        // import the restore runs: read back from the profile, it has the seed's types.
        Assert.Equal("2", await StateAsync(admin, ServerFixture.RestoreModelAction));
        // The restore announces the model change with type 1, and the database name as the message
        // text.
        var message = await NextMessageAsync(messages);
        Assert.Equal((1, Database), (message.GetProperty("type").GetInt32(), message.GetProperty("message").GetString()));
        // Without this, get-all could answer from a model cached before the restore.
        ForgetCachedModel();
        var model = await PostAsync(admin, "api/model/get-all");
        var names = model["types"]!.AsArray().Select(type => (string?)type!["name"]).ToList();
        // Take(2) checks only the order of the first two types; the other names are only checked
        // for presence.
        Assert.Equal(["Технология", "Операция"], names.Take(2));
        Assert.Contains("Документ комплекта ТД", names);
        Assert.Contains(model["constants"]!.AsArray(), constant => (string?)constant!["name"] == "COMMON_TECHNOLOGY_OPER_LINK_TYPE");

        Assert.Equal("2", await StateAsync(admin, ServerFixture.ImportModelAction));
        // The import on its own sends another type-1 notification.
        Assert.Equal(1, (await NextMessageAsync(messages)).GetProperty("type").GetInt32());

        // These three actions run one after another, but only one notification is read afterwards.
        foreach (var action in new[] { ServerFixture.RestoreSettingsAction, RestorePresentationModelsAction, RestoreTreeConfigurationsAction })
            Assert.Equal("2", await StateAsync(admin, action));
        // Only the settings action tells the clients (GlobalSettingsChanged).
        Assert.Equal(2, (await NextMessageAsync(messages)).GetProperty("type").GetInt32());
        // The global settings come back as a text document, so ReadTextAsync is used.
        var settings = await ReadTextAsync(admin, "api/configuration/global/settings/get-all");
        // The restored presentation models are expected in exactly this order.
        Assert.Equal(["Default", "ReportBuilderTree"], settings["presentationModels"]!.AsArray().Select(model => (string?)model!["name"]));
        Assert.Equal("По умолчанию", (string?)settings["treeConfigurations"]![0]!["displayName"]);

        // Nothing runs now: stop and the current state name no action; an unknown action is not found.
        Assert.Equal(HttpStatusCode.NotFound, (await admin.PostAsync("api/admin/actions/stop", null)).StatusCode);
        // With no action running, get-state without an id also answers NotFound.
        Assert.Equal(HttpStatusCode.NotFound, (await admin.PostAsync("api/admin/actions/get-state", null)).StatusCode);
        // A fresh Guid makes sure the id matches no registered action.
        Assert.Equal(HttpStatusCode.NotFound, (await admin.PostAsync($"api/admin/actions/{Guid.NewGuid()}/start", null)).StatusCode);

        // A running import is stopped: it ends without success and its steps are dropped.
        (await admin.PostAsync($"api/admin/actions/{ServerFixture.ImportModelAction}/start", null)).EnsureSuccessStatusCode();
        (await admin.PostAsync("api/admin/actions/stop", null)).EnsureSuccessStatusCode();
        // Start and stop return at once, so the outcome is read by polling the import's state by
        // id.
        var state = await PostAsync(admin, $"api/admin/actions/get-state?id={ServerFixture.ImportModelAction}");
        // Polls every 100 ms, at most 300 times (about 30 seconds), while the state is 1.
        // Afterwards the test only requires that the final state is not 2.
        for (var i = 0; (int)state["state"]! == 1 && i < 300; i++)
        {
            await Task.Delay(100);
            state = await PostAsync(admin, $"api/admin/actions/get-state?id={ServerFixture.ImportModelAction}");
        }
        Assert.NotEqual(2, (int)state["state"]!);

        using var user = await server.LoginAsync("user", "user");
        // A non-administrator gets 403 both when listing actions and when starting one.
        Assert.Equal(HttpStatusCode.Forbidden, (await user.PostAsync("api/admin/actions/get-all", null)).StatusCode);
        Assert.Equal(HttpStatusCode.Forbidden, (await user.PostAsync($"api/admin/actions/{ServerFixture.RestoreModelAction}/start", null)).StatusCode);
    }

    /// <summary>
    /// Reads the stored model through each view, adds and compiles scripts, runs them on an object,
    /// then checks that scripts that do not compile are refused.
    /// </summary>
    [Fact]
    public async Task ModelIsReadUpdatedWithItsScriptsAndAnnounced()
    {
        using var admin = await server.LoginAsync();
        // The model is restored here, so this test does not depend on what other tests left
        // behind.
        Assert.Equal("2", await StateAsync(admin, ServerFixture.RestoreModelAction));
        var (hub, messages) = await ConnectHubAsync(admin);
        await using var _ = hub;

        // The read-only views of the stored model.
        var model = await PostAsync(admin, "api/model/get-all");
        // The types view holds as many entries as the types in the full model.
        Assert.Equal(model["types"]!.AsArray().Count, (await PostAsync(admin, "api/model/types/get-all")).AsArray().Count);
        // Type 1's attributes come back as ids 1, 2 and 3, in that order.
        Assert.Equal([1, 2, 3], (await PostAsync(admin, "api/model/types/1/attributes/get-all")).AsArray().Select(attribute => (int)attribute!["attributeTypeId"]!));
        // Every link listed for type 2 has 2 at one of its two ends.
        Assert.All((await PostAsync(admin, "api/model/types/2/links/get-all")).AsArray(), link => Assert.Contains(2, new[] { (int)link!["objectTypeId1"]!, (int)link["objectTypeId2"]! }));
        Assert.Contains((await PostAsync(admin, "api/model/attributes/get-all")).AsArray(), attribute => (string?)attribute!["name"] == "Порядок");
        Assert.Contains((await PostAsync(admin, "api/model/links/get-all")).AsArray(), link => (string?)link!["name"] == "Состоит из ...");
        Assert.Equal(model["typesLinks"]!.AsArray().Count, (await PostAsync(admin, "api/model/types-links/get-all")).AsArray().Count);
        // A types-link key has three colon-separated parts, here 1:2:1. A key with two parts is a
        // BadRequest, while a well-formed key that matches nothing, 2:1:1, is NotFound.
        Assert.Equal([4, 15], (await PostAsync(admin, "api/model/types-links/1:2:1/attributes/get-all")).AsArray().Select(attribute => (int)attribute!["attributeTypeId"]!));
        Assert.Equal(HttpStatusCode.BadRequest, (await admin.PostAsync("api/model/types-links/1:2/attributes/get-all", null)).StatusCode);
        Assert.Equal(HttpStatusCode.NotFound, (await admin.PostAsync("api/model/types-links/2:1:1/attributes/get-all", null)).StatusCode);

        // A function and a Verify script on the technology type: the update compiles them, stores the model and tells the clients.
        const string Rename = "await obj.ChangeName(obj.Name + \"-F\", System.Threading.CancellationToken.None);";
        // The node is edited in place, so the changes travel with the model object sent later.
        var technology = model["types"]!.AsArray().Single(type => (string?)type!["name"] == "Технология")!;
        var mark = new JsonObject
        {
            ["id"] = 2, ["name"] = "Mark", ["body"] = Rename,
            ["arguments"] = new JsonArray(new JsonObject { ["typeName"] = "ITechObject", ["name"] = "obj" }),
        };
        technology["functions"]!.AsArray().Add(mark);
        technology["verifyFunction"]!["body"] = "return new List<TechVerificationMessage> { new() { Type = TechVerificationMessageType.Warning, Text = obj.Name } };";
        // The edited scripts compile without errors before the update is sent.
        Assert.Empty((await PostAsync(admin, "api/model/compile-scripts", model)).AsArray());
        (await admin.PostAsJsonAsync("api/model/update", model)).EnsureSuccessStatusCode();
        var message = await NextMessageAsync(messages);
        Assert.Equal((1, Database), (message.GetProperty("type").GetInt32(), message.GetProperty("message").GetString()));
        // The cache entry is dropped, so the read below shows what the update stored.
        ForgetCachedModel();
        var stored = (await PostAsync(admin, "api/model/types/get-all")).AsArray().Single(type => (string?)type!["name"] == "Технология")!;
        // After the update, the stored type's first function has the Rename body.
        Assert.Equal(Rename, (string?)stored["functions"]![0]!["body"]);

        // The scripts run on a technology in a checkout of the stand-in: the Verify script's message, the function's new name.
        var id = (int)(await PostAsync(admin, "api/objects/create", new { typeId = 1, name = "М-Т" }))["id"]!;
        using var pdm = server.PdmClient(admin);
        // The check-out answer is a quoted number, so the quotes are trimmed before int.Parse. The
        // context holds the checkout id, the object id and type 1.
        var context = JsonSerializer.Serialize(new { checkoutId = int.Parse((await pdm.GetStringAsync("api/v4/CheckOut/check-out?typeName=Технология&productName=М-Т&versionNumber=1")).Trim('"')), objectId = id, typeId = 1 });
        // Every script call carries the context in the tech-data-context header.
        async Task<HttpResponseMessage> InContextAsync(string path, object? body)
        {
            using var request = new HttpRequestMessage(HttpMethod.Post, path) { Content = JsonContent.Create(body) };
            request.Headers.Add("tech-data-context", context);
            return await admin.SendAsync(request);
        }
        // Verify returns a single message: the Warning the script builds comes back with type 1,
        // and its text is the object's name.
        var verified = JsonNode.Parse(await (await InContextAsync($"api/objects/{id}/verify", null)).Content.ReadAsStringAsync())!.AsArray().Single()!;
        Assert.Equal((1, "М-Т"), ((int)verified["type"]!, (string?)verified["text"]));
        Assert.Equal(HttpStatusCode.NoContent, (await InContextAsync($"api/objects/{id}/type-functions/execute-by-name", new { functionName = "Mark" })).StatusCode);
        // The function ran Rename, so the name М-Т became М-Т-F.
        Assert.Equal("М-Т-F", (string?)JsonNode.Parse(await (await InContextAsync($"api/objects/{id}/get-info", null)).Content.ReadAsStringAsync())!["name"]);

        // A script that does not compile: the errors come back and the stored model stays.
        mark["body"] = "await obj.ChangeName(name, System.Threading.CancellationToken.None);";
        // The body uses an undeclared identifier, name, which gives exactly one CS0103 error tied
        // to the type, the function and type id 1.
        var errors = (await PostAsync(admin, "api/model/compile-scripts", model)).AsArray();
        var error = Assert.Single(errors)!;
        Assert.Equal(("CS0103", "Технология", "Mark", 1), ((string?)error["code"], (string?)error["typeName"], (string?)error["functionName"], (int)error["typeId"]!));
        // The update is refused with 400.
        var refused = await admin.PostAsJsonAsync("api/model/update", model);
        Assert.Equal(HttpStatusCode.BadRequest, refused.StatusCode);
        var problem = JsonNode.Parse(await refused.Content.ReadAsStringAsync())!;
        // The problem's errors are keyed by the error code, and their first two items are the type
        // name and the function name.
        Assert.Equal(["Технология", "Mark"], problem["errors"]!["CS0103"]!.AsArray().Take(2).Select(item => (string?)item));
        ForgetCachedModel();
        stored = (await PostAsync(admin, "api/model/types/get-all")).AsArray().Single(type => (string?)type!["name"] == "Технология")!;
        // The refused update left the stored body unchanged.
        Assert.Equal(Rename, (string?)stored["functions"]![0]!["body"]);

        // A missing semicolon is reported where it is missing: at the end of the body's first line.
        mark["body"] = Rename.TrimEnd(';');
        error = Assert.Single((await PostAsync(admin, "api/model/compile-scripts", model)).AsArray())!;
        Assert.Equal(("CS1002", 0, Rename.Length - 1), ((string?)error["code"], (int)error["startLine"]!, (int)error["startColumn"]!));

        // Everyone reads the model; only administrators change or compile it.
        using var user = await server.LoginAsync("user", "user");
        // The plain user reads the same number of types, but gets 403 on both update and compile.
        Assert.Equal(model["types"]!.AsArray().Count, (await PostAsync(user, "api/model/get-all"))["types"]!.AsArray().Count);
        Assert.Equal(HttpStatusCode.Forbidden, (await user.PostAsJsonAsync("api/model/update", model)).StatusCode);
        Assert.Equal(HttpStatusCode.Forbidden, (await user.PostAsJsonAsync("api/model/compile-scripts", model)).StatusCode);
    }

    /// <summary>
    /// Covers writing global settings as an administrator, per-user settings, and the separate
    /// update of a user's presentation models.
    /// </summary>
    [Fact]
    public async Task GlobalAndUserSettingsAreStoredInTheProfiles()
    {
        using var admin = await server.LoginAsync();
        using var user = await server.LoginAsync("user", "user");
        // The hub is opened for the user, so the check below shows an administrator's settings
        // change reaching another user's connection.
        var (hub, messages) = await ConnectHubAsync(user);
        await using var _ = hub;

        // Global settings: written by an administrator as text, read by everyone.
        const string global = """
            {
              "componentsDefinitions": [ { "name": "Tree" } ],
              "presentationModels": [ { "id": "m1", "name": "Main", "displayName": "Main model", "description": "", "isSystem": true, "isVisible": true,
                                        "items": [ { "filter": "[1]", "items": [ { "filter": "1[2]", "items": [] } ] } ] } ],
              "treeConfigurations": [ { "id": "t1", "name": "Main", "displayName": "Main tree", "columns": [ { "name": "0:KeyAttribute" } ], "permissions": {} } ]
            }
            """;
        Assert.Equal(HttpStatusCode.NoContent, (await admin.PostAsync("api/configuration/global/settings/update", Text(global))).StatusCode);
        var message = await NextMessageAsync(messages);
        // The global settings change is announced with type 2 and the database name.
        Assert.Equal((2, Database), (message.GetProperty("type").GetInt32(), message.GetProperty("message").GetString()));
        var settings = await ReadTextAsync(user, "api/configuration/global/settings/get-all");
        Assert.Equal("Tree", (string?)settings["componentsDefinitions"]![0]!["name"]);
        var presentationModel = settings["presentationModels"]!.AsArray().Single()!;
        // The nested filter is read from the second level of items, so the tree is kept to that
        // depth.
        Assert.Equal(("m1", "Main model", "1[2]"), ((string?)presentationModel["id"], (string?)presentationModel["displayName"], (string?)presentationModel["items"]![0]!["items"]![0]!["filter"]));
        Assert.Equal("Main tree", (string?)settings["treeConfigurations"]!.AsArray().Single()!["displayName"]);
        // A non-administrator cannot write the global settings.
        Assert.Equal(HttpStatusCode.Forbidden, (await user.PostAsync("api/configuration/global/settings/update", Text(global))).StatusCode);

        // User settings: each user's own, in the user's profile.
        const string mine = """
            {
              "recentTechnologies": [ { "displayName": "ТП-1", "location": "/1", "isPinned": true, "customData": { "kind": "pinned" } } ],
              "presentationModels": [ { "id": "u1", "name": "Mine", "displayName": "My model", "description": "", "isSystem": false, "isVisible": true, "items": [] } ],
              "defaultPresentationModel": "Mine",
              "parameters": "{\"zoom\":2}",
              "treeConfigurations": [ { "id": "u2", "name": "MyTree", "displayName": "My tree", "columns": [], "permissions": {} } ],
              "defaultTreeConfiguration": "MyTree"
            }
            """;
        Assert.Equal(HttpStatusCode.NoContent, (await user.PostAsync("api/configuration/user/settings/update", Text(mine))).StatusCode);
        var userSettings = await ReadTextAsync(user, "api/configuration/user/settings/get-all");
        var recent = userSettings["recentTechnologies"]!.AsArray().Single()!;
        Assert.Equal(("ТП-1", true, "pinned"), ((string?)recent["displayName"], (bool)recent["isPinned"]!, (string?)recent["customData"]!["kind"]));
        // The parameters are stored and returned as a string holding JSON, not as an object.
        Assert.Equal(("Mine", "{\"zoom\":2}", "MyTree"), ((string?)userSettings["defaultPresentationModel"], (string?)userSettings["parameters"], (string?)userSettings["defaultTreeConfiguration"]));
        Assert.Equal("My model", (string?)userSettings["presentationModels"]!.AsArray().Single()!["displayName"]);
        Assert.Equal("My tree", (string?)userSettings["treeConfigurations"]!.AsArray().Single()!["displayName"]);
        // The administrator's recent list is empty, so the user's settings did not leak into
        // another profile.
        Assert.Empty((await ReadTextAsync(admin, "api/configuration/user/settings/get-all"))["recentTechnologies"]!.AsArray());

        // The user's presentation models alone.
        var models = new[] { new { id = "u3", name = "Other", displayName = "Other model", description = "d", isSystem = false, isVisible = false, items = new[] { new { filter = "[2]", items = Array.Empty<object>() } } } };
        // This endpoint takes a JSON array rather than a text document.
        Assert.Equal(HttpStatusCode.NoContent, (await user.PostAsJsonAsync("api/configuration/user/presentation-models/update", models)).StatusCode);
        // Only the new model comes back, so this update replaces the user's models, and the "Mine"
        // model written above is gone.
        var stored = (await PostAsync(user, "api/configuration/user/presentation-models/get-all")).AsArray().Single()!;
        Assert.Equal(("Other", false, "[2]"), ((string?)stored["name"], (bool)stored["isVisible"]!, (string?)stored["items"]![0]!["filter"]));
        // Another user's list stays empty.
        Assert.Empty((await PostAsync(admin, "api/configuration/user/presentation-models/get-all")).AsArray());
    }

    /// <summary>
    /// Checks that more than ten recent entries keep the order in which they were saved.
    /// </summary>
    [Fact]
    public async Task RecentTechnologiesComeBackInTheOrderTheyWereSaved()
    {
        using var user = await server.LoginAsync("user", "user");
        // Twelve entries are stored under the nodes "0" to "11", which sort as text as 0, 1, 10, 11, 2.
        var names = Enumerable.Range(1, 12).Select(number => $"ТП-{number}").ToList();
        var settings = new JsonObject { ["recentTechnologies"] = new JsonArray([.. names.Select(name => new JsonObject { ["displayName"] = name })]) };
        Assert.Equal(HttpStatusCode.NoContent, (await user.PostAsync("api/configuration/user/settings/update", Text(settings.ToJsonString()))).StatusCode);
        var recent = (await ReadTextAsync(user, "api/configuration/user/settings/get-all"))["recentTechnologies"]!.AsArray();
        // If the entries were read in text order of their keys (0, 1, 10, 11, 2), the names would
        // come back as ТП-1, ТП-2, ТП-11, ТП-12, ТП-3, and this equality would fail.
        Assert.Equal(names, recent.Select(item => (string?)item!["displayName"]));
    }

    [Fact]
    public async Task SessionKeepsTheUseOfChangeGroupsInVariants()
    {
        using var admin = await server.LoginAsync();
        // The session calls run after the model is restored.
        Assert.Equal("2", await StateAsync(admin, ServerFixture.RestoreModelAction));
        using var user = await server.LoginAsync("user", "user");

        // The value is written as true and then false, so the second write must overwrite the
        // first, and a fixed default cannot pass both rounds.
        foreach (var value in new[] { true, false })
        {
            (await user.PostAsJsonAsync("api/client/session/set-use-groups-changing-variants", new { isUseCurrentConfig = value })).EnsureSuccessStatusCode();
            // Each read must return the value just set.
            Assert.Equal(value, (bool)(await PostAsync(user, "api/client/session/get-use-groups-changing-variants"))["isUseCurrentConfig"]!);
        }
    }
}
