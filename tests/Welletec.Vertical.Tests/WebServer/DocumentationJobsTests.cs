/*
 * Drives the web server's documentation endpoints end to end through ServerFixture. Each test logs
 * in as admin, restores and imports the model, and creates objects, links and templates by POST.
 * It then checks the JSON, status codes and stored files that come back. Post sends every request
 * as JSON with an optional tech-data-context header; Read fails the test on any non-success
 * status, and Status returns only the code. Builder sessions run in the background, so
 * StartAndWaitAsync polls them until they leave states 0 and 1. Saving into a package needs the
 * checkout context that CheckOutAsync builds.
 */
using System.IO.Compression;
using System.Net;
using System.Net.Http.Json;
using System.Reflection;
using System.Text;
using System.Text.Json;
using Microsoft.Extensions.DependencyInjection;
using Welletec.Vertical.Web.Server;

namespace Welletec.Vertical.Tests.WebServer;

/// <summary>
/// The documentation jobs (templates, documents packages, the documents builder and its sessions)
/// through the web server's host against the stand-in, on the model imported from its metadata.
/// </summary>
public class DocumentationJobsTests(ServerFixture server) : IClassFixture<ServerFixture>
{
    /// <summary>
    /// Ids of object and link types in the model imported from the server's metadata; the tests
    /// rely on these numbers, and the variant test also writes them into its tree filters.
    /// </summary>
    private const int TechnologyType = 1, OperationType = 2, TemplatesPackageType = 6, PartType = 9, ConsistsOfLink = 1, PartLink = 3;

    /// <summary>A template document in the format the report engine reads (Document.Load).</summary>
    private static byte[] TemplateContent(string name) => Encoding.UTF8.GetBytes(
        $$"""{"description":{"name":"{{name}}"},"templateData":{"attributes":[{"name":"Цех","valueType":4}]},"pages":[{"elements":[{"kind":"text","text":"Шапка {{name}}"}]}]}""");

    /// <summary>
    /// Every endpoint is reached by POST, reads included; even a null body is sent as JSON content.
    /// </summary>
    private static async Task<HttpResponseMessage> Post(HttpClient client, string path, object? body = null, object? context = null)
    {
        var request = new HttpRequestMessage(HttpMethod.Post, path) { Content = JsonContent.Create(body) };
        // The context is sent as one JSON-serialized header rather than in the body, so a request
        // can carry both a body and the object or checkout it works in.
        if (context is not null)
            request.Headers.Add("tech-data-context", JsonSerializer.Serialize(context));
        return await client.SendAsync(request);
    }

    private static async Task<T> Read<T>(HttpClient client, string path, object? body = null, object? context = null)
    {
        var answer = await Post(client, path, body, context);
        // The failure message carries the path, the status and the server's answer, so a refused
        // request shows why it was refused.
        Assert.True(answer.IsSuccessStatusCode, $"{path}: {answer.StatusCode} {await answer.Content.ReadAsStringAsync()}");
        return (await answer.Content.ReadFromJsonAsync<T>())!;
    }

    private static async Task<HttpStatusCode> Status(HttpClient client, string path, object? body = null, object? context = null) =>
        (await Post(client, path, body, context)).StatusCode;

    /// <summary>The admin's client on the model imported from the server's metadata (the import needs a stored model).</summary>
    private async Task<HttpClient> AdminAsync()
    {
        // Each test logs in anew and reruns both actions, so every test starts from a freshly
        // restored and imported model.
        var admin = await server.LoginAsync();
        // Restore must run first: the import works on the stored model this action writes.
        await ServerFixture.RunActionAsync(admin, ServerFixture.RestoreModelAction);
        await ServerFixture.RunActionAsync(admin, ServerFixture.ImportModelAction);
        return admin;
    }

    /// <summary>
    /// Only the id property of the created object's JSON is kept.
    /// </summary>
    private static async Task<int> CreateObject(HttpClient client, int typeId, string name) =>
        (await Read<JsonElement>(client, "api/objects/create", new { typeId, name })).GetProperty("id").GetInt32();

    private static async Task<int> CreateTemplate(HttpClient client, string name, Guid key, byte[]? content = null)
    {
        // Create takes just name and key. Content is uploaded only when given, so a template made
        // without it answers get-content with an empty body, as the refusals test checks.
        var id = await Read<int>(client, "api/documentation/templates/create", new { name, key });
        if (content is not null)
            Assert.Equal(HttpStatusCode.OK, await Status(client, $"api/documentation/templates/{id}/update-content", content));
        return id;
    }

    /// <summary>
    /// Only generatePackage and the templates vary between tests; the other flags are off, with
    /// numbering starting at 1. Template references are anonymous objects serialized as given, so a
    /// test can pass one naming no existing template.
    /// </summary>
    private static object Parameters(bool generatePackage, params object[] templates) => new
    {
        generatePackage, combineOperationalDocuments = false, useEndToEndNumbering = false, endToEndNumberingStart = 1,
        fillChangesBlocks = false, createEndToEndDocument = false, renumberEndToEndDocument = false, templates,
    };

    /// <summary>A checkout of the stand-in holding the technology (as the client opens it) and the context naming it.</summary>
    private async Task<object> CheckOutAsync(HttpClient admin, int technology, string name)
    {
        // A direct client to the document-management server, bypassing the web server, used only
        // for the checkout call.
        using var pdm = server.PdmClient(admin);
        // The checkout id may come back as a JSON string, so surrounding quotes are trimmed before
        // parsing.
        var checkout = int.Parse((await pdm.GetStringAsync($"api/v4/CheckOut/check-out?typeName=Технология&productName={name}&versionNumber=1")).Trim('"'));
        // This object becomes the tech-data-context header: the checkout, the technology in it and
        // its type id.
        return new { checkoutId = checkout, objectId = technology, typeId = TechnologyType };
    }

    private static async Task<JsonElement> StartAndWaitAsync(HttpClient client, object request, object? context = null)
    {
        // The start answer is already a state and carries the session id that the polling below
        // uses.
        var state = await Read<JsonElement>(client, "api/documentation/builder/sessions/start", request, context);
        // States 0 and 1 count as still running. The loop polls every 100 ms for at most 300
        // rounds, about 30 seconds, and then returns the last state it read, so callers assert on
        // that state themselves.
        for (var i = 0; i < 300 && state.GetProperty("state").GetInt32() is 0 or 1; i++)
        {
            await Task.Delay(100);
            state = await Read<JsonElement>(client, $"api/documentation/builder/sessions/{state.GetProperty("id")}/get-state");
        }
        return state;
    }

    [Fact]
    public async Task TemplateIsCreatedFoundReadChangedListedInItsPackageAndDeleted()
    {
        var admin = await AdminAsync();
        var key = Guid.NewGuid();
        // Creates the template with all its descriptive fields, so the lookups below can check
        // caption and isOperational.
        var id = await Read<int>(admin, "api/documentation/templates/create", new { name = "МК", key, code = "МК", caption = "Маршрутная карта", standard = "ГОСТ 3.1118", isOperational = true });

        // find accepts either a key or a name, and both must lead to the same template.
        var byKey = await Read<JsonElement>(admin, "api/documentation/templates/find", new { key });
        Assert.Equal(id, byKey.GetProperty("id").GetInt32());
        Assert.Equal("Маршрутная карта", byKey.GetProperty("caption").GetString());
        Assert.True(byKey.GetProperty("isOperational").GetBoolean());
        Assert.Equal(key, (await Read<JsonElement>(admin, "api/documentation/templates/find", new { name = "МК" })).GetProperty("key").GetGuid());
        Assert.Contains(await Read<JsonElement[]>(admin, "api/documentation/templates/get-all"), item => item.GetProperty("id").GetInt32() == id);

        var content = TemplateContent("МК");
        Assert.Equal(HttpStatusCode.OK, await Status(admin, $"api/documentation/templates/{id}/update-content", content));
        // get-content answers the uploaded bytes unchanged, read raw rather than as JSON.
        Assert.Equal(content, await (await Post(admin, $"api/documentation/templates/{id}/get-content")).Content.ReadAsByteArrayAsync());

        Assert.Empty(await Read<JsonElement[]>(admin, $"api/documentation/templates/{id}/attributes/get-all"));
        // update takes the whole attribute list; before it the template has none, and after it
        // get-all holds the one attribute sent.
        Assert.Equal(HttpStatusCode.OK, await Status(admin, $"api/documentation/templates/{id}/attributes/update", new[] { new { valueType = 1, name = "Цех", displayName = "Цех", defaultValue = "1" } }));
        Assert.Equal("Цех", Assert.Single(await Read<JsonElement[]>(admin, $"api/documentation/templates/{id}/attributes/get-all")).GetProperty("name").GetString());

        // update replaces the template's fields: isOperational, left out of this body, reads back
        // false.
        Assert.Equal(HttpStatusCode.OK, await Status(admin, $"api/documentation/templates/{id}/update", new { name = "МК-2", key, code = "МК" }));
        var changed = await Read<JsonElement>(admin, "api/documentation/templates/get-by-id", id);
        Assert.Equal("МК-2", changed.GetProperty("name").GetString());
        Assert.False(changed.GetProperty("isOperational").GetBoolean());

        // A templates package lists the templates it consists of.
        var package = await CreateObject(admin, TemplatesPackageType, "Комплект шаблонов 1");
        // The package is the parent and the template the child under the consists-of link type;
        // get-all-templates finds the template through this link.
        await Read<JsonElement>(admin, "api/links/create", new { parentId = package, childIds = new[] { id }, linkTypeId = ConsistsOfLink });
        Assert.Equal(id, Assert.Single(await Read<JsonElement[]>(admin, $"api/documentation/templates/packages/{package}/get-all-templates")).GetProperty("id").GetInt32());

        // After delete the template no longer appears in get-all.
        Assert.Equal(HttpStatusCode.OK, await Status(admin, $"api/documentation/templates/{id}/delete"));
        Assert.DoesNotContain(await Read<JsonElement[]>(admin, "api/documentation/templates/get-all"), item => item.GetProperty("id").GetInt32() == id);
    }

    [Fact]
    public async Task TemplateRequestsOnMissingLockedOrForbiddenTemplatesAreRefused()
    {
        var admin = await AdminAsync();
        var id = await CreateTemplate(admin, "ОК", Guid.NewGuid());
        await CreateTemplate(admin, "КЭ", Guid.NewGuid());
        var technology = await CreateObject(admin, TechnologyType, "ТП-Ш");

        // find answers 404 both for an unknown name and for a body naming neither key nor name.
        Assert.Equal(HttpStatusCode.NotFound, await Status(admin, "api/documentation/templates/find", new { name = "Нет такого" }));
        Assert.Equal(HttpStatusCode.NotFound, await Status(admin, "api/documentation/templates/find", new { }));
        // The technology exists but is not a template, so template endpoints answer 404 for it
        // instead of acting on it.
        Assert.Equal(HttpStatusCode.NotFound, await Status(admin, "api/documentation/templates/get-by-id", technology));
        // Each path gets a body of the shape it takes (bytes for content, fields for update, a
        // list otherwise), so the 404 comes from the object and not from the body.
        foreach (var path in new[] { "update-content", "attributes/get-all", "attributes/update", "update", "delete" })
            Assert.Equal(HttpStatusCode.NotFound, await Status(admin, $"api/documentation/templates/{technology}/{path}", path switch { "update-content" => Array.Empty<byte>(), "update" => new { name = "x" }, _ => Array.Empty<object>() }));
        Assert.Equal(HttpStatusCode.NotFound, await Status(admin, $"api/documentation/templates/packages/{technology}/get-all-templates"));

        // A template without content answers empty; a name taken by another template is refused.
        var empty = await Post(admin, $"api/documentation/templates/{id}/get-content");
        Assert.Equal(HttpStatusCode.OK, empty.StatusCode);
        Assert.Empty(await empty.Content.ReadAsByteArrayAsync());
        // Taking the other template's name fails with 500, and the check below shows the name
        // stays as it was.
        Assert.Equal(HttpStatusCode.InternalServerError, await Status(admin, $"api/documentation/templates/{id}/update", new { name = "КЭ" }));
        Assert.Equal("ОК", (await Read<JsonElement>(admin, "api/documentation/templates/get-by-id", id)).GetProperty("name").GetString());

        // The technologist may not delete; a template locked in a checkout is not written.
        Assert.Equal(HttpStatusCode.BadRequest, await Status(await server.LoginAsync("user", "user"), $"api/documentation/templates/{id}/delete"));
        // Checking the template out directly on the document-management server locks it for the
        // web server.
        using var pdm = server.PdmClient(admin);
        await pdm.GetStringAsync("api/v4/CheckOut/check-out?typeName=Шаблон ТД&productName=ОК&versionNumber=1");
        // The locked template refuses new content with 500, and its content stays empty.
        Assert.Equal(HttpStatusCode.InternalServerError, await Status(admin, $"api/documentation/templates/{id}/update-content", TemplateContent("ОК")));
        Assert.Empty(await (await Post(admin, $"api/documentation/templates/{id}/get-content")).Content.ReadAsByteArrayAsync());
    }

    [Fact]
    public async Task PackageIsCreatedOnTheTechnologyWithItsParametersAndTheirTemplates()
    {
        var admin = await AdminAsync();
        var key = Guid.NewGuid();
        var templateId = await CreateTemplate(admin, "КТП", key);
        var technology = await CreateObject(admin, TechnologyType, "ТП-К");

        // The body is just the type id; a technology type's defaults create no package and list no
        // templates.
        var defaults = await Read<JsonElement>(admin, "api/documentation/packages/get-default-parameters", TechnologyType);
        Assert.False(defaults.GetProperty("generatePackage").GetBoolean());
        Assert.Empty(defaults.GetProperty("templates").EnumerateArray());

        // A template reference carries name, key, attribute values and excluded operation ids.
        var link = new { name = "КТП", key, attributes = new[] { new { name = "Цех", value = "5" } }, excludedOperations = new[] { 7 } };
        // A reference to a template that does not exist is still stored with the package and reads
        // back with state 2.
        var missing = new { name = "Нет такого", key = Guid.NewGuid() };
        // The package is created on the technology under the given key attribute value and with
        // both template references.
        var package = await Read<int>(admin, "api/documentation/packages/create", new { technologyId = technology, packageKeyAttribute = "КТД-К", parameters = Parameters(true, link, missing) });
        var read = await Read<JsonElement>(admin, $"api/documentation/packages/{package}/get-parameters");
        Assert.True(read.GetProperty("generatePackage").GetBoolean());
        var templates = read.GetProperty("templates").EnumerateArray().ToList();
        // Templates read back in the order they were sent; the first resolves to the template
        // created above.
        Assert.Equal(templateId, templates[0].GetProperty("templateId").GetInt32());
        Assert.Equal(0, templates[0].GetProperty("state").GetInt32()); // Ok
        Assert.Equal("5", templates[0].GetProperty("attributes")[0].GetProperty("value").GetString());
        Assert.Equal(2, templates[1].GetProperty("state").GetInt32()); // TemplateNotFound

        // update-parameters replaces the whole set, so sending no templates clears the list.
        Assert.Equal(HttpStatusCode.OK, await Status(admin, $"api/documentation/packages/{package}/update-parameters", Parameters(false)));
        read = await Read<JsonElement>(admin, $"api/documentation/packages/{package}/get-parameters");
        Assert.False(read.GetProperty("generatePackage").GetBoolean());
        Assert.Empty(read.GetProperty("templates").EnumerateArray());
        // The package is a document of the technology.
        var linked = await Read<JsonElement[]>(admin, $"api/objects/{technology}/get-linked-objects", new { linksTypes = new[] { "Документы" } });
        // The package is found among the technology's objects linked through the link type named
        // in the request, as objectId2.
        Assert.Contains(linked, item => item.GetProperty("objectId2").GetInt32() == package);

        // Errors: unknown type or technology, parameters of what is not a package.
        Assert.Equal(HttpStatusCode.NotFound, await Status(admin, "api/documentation/packages/get-default-parameters", 999));
        // An unknown technology is 404 on create.
        Assert.Equal(HttpStatusCode.NotFound, await Status(admin, "api/documentation/packages/create", new { technologyId = 999999, packageKeyAttribute = "КТД-Х", parameters = Parameters(true) }));
        // The technology itself is not a package, so both reading and writing its package
        // parameters answer 404.
        Assert.Equal(HttpStatusCode.NotFound, await Status(admin, $"api/documentation/packages/{technology}/get-parameters"));
        Assert.Equal(HttpStatusCode.NotFound, await Status(admin, $"api/documentation/packages/{technology}/update-parameters", Parameters(true)));
    }

    [Fact]
    public async Task SessionBuildsThePackageOfTheTechnologyPreviewsItAndSavesItIntoThePackage()
    {
        var admin = await AdminAsync();
        // Restoring the settings supplies the ReportBuilderTree presentation model, which shapes
        // the technology's tree in the built document; the variant test posts its own instead.
        await ServerFixture.RunActionAsync(admin, ServerFixture.RestoreSettingsAction);
        // The builder parameters are sent as plain text and stored as given.
        Assert.Equal(HttpStatusCode.OK, (await admin.PostAsync("api/documentation/builder/update-parameters", new StringContent("""{"objectOutputFormat":"S"}""", Encoding.UTF8, "text/plain"))).StatusCode);
        // Read<string> deserializes the answer as a JSON string, and it equals the text posted
        // above.
        Assert.Equal("""{"objectOutputFormat":"S"}""", await Read<string>(admin, "api/documentation/builder/get-parameters"));

        var key = Guid.NewGuid();
        await CreateTemplate(admin, "МК-С", key, TemplateContent("МК-С"));
        var technology = await CreateObject(admin, TechnologyType, "ТП-С");
        // The operation's name starts with a number, which the tree lines below are expected to
        // show.
        var operation = await CreateObject(admin, OperationType, "005 Токарная");
        // The technology is the context, the root the numerator of its operations renumbers them in.
        await Read<JsonElement>(admin, "api/links/create", new { parentId = technology, childIds = new[] { operation }, linkTypeId = ConsistsOfLink }, new { objectId = technology });
        // The same parameters are used for the package and for the session, so the session's
        // template matches the one stored with the package.
        var parameters = Parameters(true, new { name = "МК-С", key, attributes = new[] { new { name = "Цех", value = "5" } } });
        var package = await Read<int>(admin, "api/documentation/packages/create", new { technologyId = technology, packageKeyAttribute = "КТД-С", parameters });
        // Saving into the package needs the technology checked out, so the context names that
        // checkout.
        var context = await CheckOutAsync(admin, technology, "ТП-С");

        // The session builds for the technology into the given package, with the checkout context
        // in the header.
        var state = await StartAndWaitAsync(admin, new { technologyId = technology, documentsPackageId = package, parameters }, context);
        Assert.Equal(2, state.GetProperty("state").GetInt32()); // Completed
        var session = $"api/documentation/builder/sessions/{state.GetProperty("id")}";
        // The result is the list of report file names; one template gives one report.
        var report = Assert.Single(await Read<string[]>(admin, $"{session}/get-result"));
        // get-preview takes a file name from the result as plain text and answers that report as
        // PDF bytes.
        var preview = await admin.PostAsync($"{session}/get-preview", new StringContent(report, Encoding.UTF8, "text/plain"));
        Assert.Equal("application/pdf", preview.Content.Headers.ContentType!.MediaType);
        Assert.StartsWith("%PDF", Encoding.ASCII.GetString(await preview.Content.ReadAsByteArrayAsync()));
        // get-all-previews answers a zip with one entry per report, named like the report.
        var previews = await Post(admin, $"{session}/get-all-previews");
        using (var zip = new ZipArchive(await previews.Content.ReadAsStreamAsync()))
            Assert.Equal(report, Assert.Single(zip.Entries).Name);

        // Saved twice: the package holds one document with the report's files, built from the
        // template (its text and parameter) and the technology's tree.
        for (var i = 0; i < 2; i++)
            Assert.Equal(HttpStatusCode.OK, await Status(admin, $"{session}/save", new { packageId = package, fileFormats = 3 }, context));
        // Two saves still leave one document in the package, so a second save does not add
        // another; the document's id sits under sourceObject.
        var document = Assert.Single(await Read<JsonElement[]>(admin, $"api/objects/{package}/get-documents", null, context)).GetProperty("sourceObject").GetProperty("id").GetInt32();
        var files = await Read<JsonElement[]>(admin, $"api/objects/{document}/files/get-all", null, context);
        // fileFormats 3 gives two files per document, a .pdf and a .vrp, compared here in sorted
        // order.
        Assert.Equal([".pdf", ".vrp"], files.Select(file => Path.GetExtension(file.GetProperty("name").GetString())).Order());
        // The .vrp file is fetched by its id with the checkout context and read back as JSON pages
        // of text elements.
        var vrp = await (await Post(admin, $"api/objects/{document}/files/{files.Single(file => file.GetProperty("name").GetString()!.EndsWith(".vrp")).GetProperty("id")}/get-content", null, context)).Content.ReadAsByteArrayAsync();
        // All text elements are joined with newlines, so the checks below search the whole
        // document at once.
        var text = string.Join("\n", JsonDocument.Parse(vrp).RootElement.GetProperty("pages").EnumerateArray()
            .SelectMany(page => page.GetProperty("elements").EnumerateArray()).Select(element => element.GetProperty("text").GetString()));
        Assert.Contains("Шапка МК-С", text);
        Assert.Contains("Цех: 5", text);
        // Tree lines read as name followed by the type in brackets, for the technology and for its
        // operation.
        Assert.Contains("ТП-С (Технология)", text);
        Assert.Contains("005 Токарная (Операция)", text);

        // stop removes the session, so get-state on it afterwards is 404.
        Assert.Equal(HttpStatusCode.OK, await Status(admin, $"{session}/stop"));
        Assert.Equal(HttpStatusCode.NotFound, await Status(admin, $"{session}/get-state"));
    }

    [Fact]
    public async Task SessionRequestsOnMissingObjectsSessionsOrResultsAreRefused()
    {
        var admin = await AdminAsync();
        await ServerFixture.RunActionAsync(admin, ServerFixture.RestoreSettingsAction);
        var technology = await CreateObject(admin, TechnologyType, "ТП-О");
        var broken = Guid.NewGuid();
        await CreateTemplate(admin, "Битый", broken, Encoding.UTF8.GetBytes("not a document"));

        // Each request names something missing: a template passed as the technology, an unknown
        // main object, an unknown package.
        foreach (var request in new object[]
                 {
                     new { technologyId = await CreateTemplate(admin, "Не ТП", Guid.NewGuid()), parameters = Parameters(true) },
                     new { technologyId = technology, mainObjectId = 999999, parameters = Parameters(true) },
                     new { technologyId = technology, documentsPackageId = 999999, parameters = Parameters(true) },
                 })
            Assert.Equal(HttpStatusCode.NotFound, await Status(admin, "api/documentation/builder/sessions/start", request));
        // A fresh Guid that no session was started with.
        var unknown = $"api/documentation/builder/sessions/{Guid.NewGuid()}";
        foreach (var path in new[] { "get-state", "get-result", "get-all-previews", "stop" })
            Assert.Equal(HttpStatusCode.NotFound, await Status(admin, $"{unknown}/{path}"));
        // get-preview takes its file name as text, so it is posted separately from the loop above.
        Assert.Equal(HttpStatusCode.NotFound, (await admin.PostAsync($"{unknown}/get-preview", new StringContent("a.pdf", Encoding.UTF8, "text/plain"))).StatusCode);
        Assert.Equal(HttpStatusCode.NotFound, await Status(admin, $"{unknown}/save", new { packageId = technology, fileFormats = 3 }));

        // A template the engine cannot read fails the build: nothing to preview or save.
        var failed = await StartAndWaitAsync(admin, new { technologyId = technology, parameters = Parameters(true, new { name = "Битый", key = broken }) });
        // State 4 marks a failed build.
        Assert.Equal(4, failed.GetProperty("state").GetInt32()); // Failed
        var session = $"api/documentation/builder/sessions/{failed.GetProperty("id")}";
        // A failed session answers an empty result list, 204 for previews and 500 on save.
        Assert.Empty(await Read<string[]>(admin, $"{session}/get-result"));
        Assert.Equal(HttpStatusCode.NoContent, await Status(admin, $"{session}/get-all-previews"));
        Assert.Equal(HttpStatusCode.InternalServerError, await Status(admin, $"{session}/save", new { packageId = technology, fileFormats = 3 }));

        // A build without a package completes but is not saved; unknown files are not previewed.
        var single = await StartAndWaitAsync(admin, new { technologyId = technology, parameters = Parameters(false) });
        // State 2: a build without a package still completes.
        Assert.Equal(2, single.GetProperty("state").GetInt32());
        session = $"api/documentation/builder/sessions/{single.GetProperty("id")}";
        // get-preview answers 404 for a file name that is not among the session's results.
        Assert.Equal(HttpStatusCode.NotFound, (await admin.PostAsync($"{session}/get-preview", new StringContent("other.pdf", Encoding.UTF8, "text/plain"))).StatusCode);
        // Saving into an object that is not a package is 404.
        Assert.Equal(HttpStatusCode.NotFound, await Status(admin, $"{session}/save", new { packageId = technology, fileFormats = 3 }));
        var package = await Read<int>(admin, "api/documentation/packages/create", new { technologyId = technology, packageKeyAttribute = "КТД-О", parameters = Parameters(false) });
        var context = await CheckOutAsync(admin, technology, "ТП-О");
        // Even a real package with a checkout context is refused with 500, and the package gets no
        // document, because this session was built without generatePackage.
        Assert.Equal(HttpStatusCode.InternalServerError, await Status(admin, $"{session}/save", new { packageId = package, fileFormats = 3 }, context));
        Assert.Empty(await Read<JsonElement[]>(admin, $"api/objects/{package}/get-documents", null, context));
    }

    [Fact]
    public async Task StopDeletesTheSessionsFiles()
    {
        var admin = await AdminAsync();
        await ServerFixture.RunActionAsync(admin, ServerFixture.RestoreSettingsAction);
        var technology = await CreateObject(admin, TechnologyType, "ТП-Стоп");
        var id = (await StartAndWaitAsync(admin, new { technologyId = technology, parameters = Parameters(true) })).GetProperty("id").GetGuid();
        // Each session keeps its files under the temporary path's Documentation folder, in a
        // folder named by its id in the n format, 32 hex digits without hyphens.
        var folder = Path.Combine(VerticalEnvironment.TemporaryPath, "Documentation", id.ToString("n"));
        Assert.True(Directory.Exists(folder));

        Assert.Equal(HttpStatusCode.OK, await Status(admin, $"api/documentation/builder/sessions/{id}/stop"));
        // The files are deleted in the background.
        for (var i = 0; i < 50 && Directory.Exists(folder); i++)
            await Task.Delay(100);
        // Polling runs at most 50 rounds of 100 ms, about 5 seconds, before the folder must be
        // gone.
        Assert.False(Directory.Exists(folder));
    }

    [Fact]
    public async Task SessionBuildsTheVariantOfAPrototypeWithoutProduct()
    {
        var admin = await AdminAsync();
        // The documentation tree holds the technology's operations and its product.
        var settings = $$"""
            {"presentationModels":[{"id":"r","name":"ReportBuilderTree","displayName":"r","description":"","isSystem":true,"isVisible":false,
              "items":[{"filter":"[{{TechnologyType}}]","items":[{"filter":"{{ConsistsOfLink}}[{{OperationType}}]","items":[]},{"filter":"{{PartLink}}[{{PartType}}]","items":[]}]}]}]}
            """;
        // The posted settings hold only the ReportBuilderTree model. Its root is the technology
        // type, with operations under it through the consists-of link and parts through the part
        // link. With the constants above, the filters read [1], 1[2] and 3[9].
        Assert.True((await admin.PostAsync("api/configuration/global/settings/update", new StringContent(settings, Encoding.UTF8, "text/plain"))).IsSuccessStatusCode);
        // The prototype gets one operation and no part through the part link.
        var prototype = await CreateObject(admin, TechnologyType, "БП");
        // The link is created with the prototype as the context object.
        await Read<JsonElement>(admin, "api/links/create", new { parentId = prototype, childIds = new[] { await CreateObject(admin, OperationType, "БП-010") }, linkTypeId = ConsistsOfLink }, new { objectId = prototype });
        // The body is a list of DSE ids and the answer is a list of variants; the new variant's id
        // sits under object.id of the first item.
        var variant = (await Read<JsonElement>(admin, $"api/variative-technologies/prototypes/{prototype}/variants/create", new[] { new { dseId = await CreateObject(admin, PartType, "БП-Д") } }))[0].GetProperty("object").GetProperty("id").GetInt32();

        // The build of the variant completes even though the prototype has no product linked.
        Assert.Equal(2, (await StartAndWaitAsync(admin, new { technologyId = variant, parameters = Parameters(false) })).GetProperty("state").GetInt32()); // Completed
    }

    [Fact]
    public async Task DailyCleanUpStopsOnlySessionsStartedMoreThanADayAgo()
    {
        var admin = await AdminAsync();
        await ServerFixture.RunActionAsync(admin, ServerFixture.RestoreSettingsAction);
        var technology = await CreateObject(admin, TechnologyType, "ТП-Д");
        var old = (await StartAndWaitAsync(admin, new { technologyId = technology, parameters = Parameters(true) })).GetProperty("id").GetGuid();
        var fresh = (await StartAndWaitAsync(admin, new { technologyId = technology, parameters = Parameters(true) })).GetProperty("id").GetGuid();

        // The manager is the host's service, resolved from the fixture's services so the clean-up
        // can be called directly.
        var manager = server.Services.GetRequiredService<ReportBuilderManager>();
        // The session table is private, so reflection reads _Sessions to reach the session objects
        // themselves.
        var sessions = (Dictionary<Guid, ReportBuilderSession>)typeof(ReportBuilderManager).GetField("_Sessions", BindingFlags.NonPublic | BindingFlags.Instance)!.GetValue(manager)!;
        // The session's start moved back past the day the clean-up keeps.
        typeof(ReportBuilderSession).GetField("<DateStart>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance)!.SetValue(sessions[old], DateTime.Now.AddDays(-1).AddMinutes(-1));
        // DeleteOutdatedSessions stops only sessions whose DateStart lies more than a day back.
        // The old session was moved to one day and one minute ago, so it goes; the fresh one
        // started seconds ago and stays.
        await manager.DeleteOutdatedSessions(CancellationToken.None);

        // The removed session answers 404, while the fresh one still answers its state.
        Assert.Equal(HttpStatusCode.NotFound, await Status(admin, $"api/documentation/builder/sessions/{old}/get-state"));
        Assert.Equal(HttpStatusCode.OK, await Status(admin, $"api/documentation/builder/sessions/{fresh}/get-state"));
    }
}
