/*
 * Drives the web server's object endpoints over HTTP and checks their status codes and JSON
 * bodies, one or two tests per controller region. Each test starts from AdminAsync, which awaits a
 * model restore and import shared per ServerFixture and then logs in as admin. Most tests then
 * create a technology and check it out on the document-management server. That gives a context
 * object, which later calls send serialized in the tech-data-context header; calls without it act
 * outside the checkout. Object endpoints are all posted through SendAsync, while the
 * document-management server is called directly through the client that PdmAsync builds. Tests
 * share one server and model, so each uses its own object names and picks results out by the ids
 * it created.
 */
using System.Net;
using System.Net.Http.Json;
using System.Runtime.CompilerServices;
using System.Text.Json;

namespace Welletec.Vertical.Tests.WebServer;

/// <summary>
/// The object jobs of the web server (api/objects/...) through its host and the stand-in, grouped
/// by controller. Once per fixture the shipped model is restored and the PDM metadata imported (all
/// seed types, their ACLs). Edits run in a checkout of the technology taken in the stand-in, as the
/// client takes it.
/// </summary>
public class ObjectJobsTests(ServerFixture server) : IClassFixture<ServerFixture>
{
    /// <summary>
    /// Link type name passed as linkType or in linksTypes. Every query for children, parents or the
    /// same objects in these tests follows this link type.
    /// </summary>
    private const string Consists = "Состоит из ...";
    /// <summary>
    /// Owner id granted rights with owner type 2 through update-by-entities. It is then expected
    /// back in the permissions list with that type and permissions 1.
    /// </summary>
    private const string PostGuid = "624486f7-870e-4000-9f2f-76c81ee1a46e";

    /// <summary>
    /// Keyed by fixture instance, so GetValue runs PrepareModelAsync once per ServerFixture and
    /// every later test awaits the same task. If that preparation fails, the failed task stays in
    /// the table and each later test of that fixture sees the same exception.
    /// </summary>
    private static readonly ConditionalWeakTable<ServerFixture, Task> Models = new();

    #region ObjectsController

    [Fact]
    public async Task ObjectsAreCreatedFoundLinkedAndDeleted()
    {
        // The discard is the checkout id, which this test does not need.
        var (admin, context, technology, _) = await TechnologyInCheckoutAsync("ОБ-Т");

        // A name that exists is the validation problem; a free one passes; an unknown type is named.
        var (status, body) = await PostAsync(admin, "api/objects/exists", new { typeId = 1, name = "ОБ-Т" });
        Assert.Equal(HttpStatusCode.BadRequest, status);
        Assert.True(body.GetProperty("errors").TryGetProperty("Name", out _));
        Assert.Equal(HttpStatusCode.NoContent, (await PostAsync(admin, "api/objects/exists", new { typeId = 1, name = "ОБ-Т2" })).Status);
        Assert.True((await PostAsync(admin, "api/objects/exists", new { typeId = 999, name = "ОБ-Т2" })).Body.GetProperty("errors").TryGetProperty("TypeId", out _));
        // Unlike exists, which reports an unknown type as a TypeId validation error, create
        // answers an unknown type with 404.
        Assert.Equal(HttpStatusCode.NotFound, (await PostAsync(admin, "api/objects/create", new { typeId = 999, name = "ОБ-Т2" })).Status);
        // An empty name is rejected as a validation problem before anything is created.
        Assert.Equal(HttpStatusCode.BadRequest, (await PostAsync(admin, "api/objects/create", new { typeId = 1, name = "" })).Status);

        // The body is the bare id, serialized as a JSON number.
        Assert.Equal("ОБ-Т", (await PostAsync(admin, "api/objects/get-by-id", technology)).Body.GetProperty("sourceObject").GetProperty("name").GetString());
        Assert.Equal(HttpStatusCode.NotFound, (await PostAsync(admin, "api/objects/get-by-id", 999999)).Status);
        // Every technology created in this fixture has type 1, so the list is filtered down to the
        // one with this test's id.
        var found = (await PostAsync(admin, "api/objects/find-objects-by-types", new[] { 1 })).Body.EnumerateArray().Single(item => item.GetProperty("id").GetInt32() == technology);
        // The author is the admin login that created the object.
        Assert.Equal("admin", found.GetProperty("creationAction").GetProperty("authorName").GetString());

        // Technology → operation → material; the same objects are found from either end.
        var (operationLink, operation) = await CreateChildAsync(admin, context, technology, 2, "ОБ-О", 1);
        var (materialLink, material) = await CreateChildAsync(admin, context, operation, 4, "ОБ-М", 1);
        // Only one step along the link is followed: the technology reaches the operation but not
        // the material beneath it.
        Assert.Equal([operation], Ids(await PostAsync(admin, "api/objects/find-linked-same-objects", new { objectsIds = new[] { technology }, linkType = Consists }, context)));
        // With reverse set, the search goes from child to parent, so the material leads back to
        // the operation.
        Assert.Equal([operation], Ids(await PostAsync(admin, "api/objects/find-linked-same-objects", new { objectsIds = new[] { material }, linkType = Consists, reverse = true }, context)));

        // The material's name filled from the reference data keeps its location, which the chain of links gives back.
        await PostAsync(admin, $"api/objects/{material}/attributes/fill-external-data", new { location = "/Materials/Steel 45", names = Array.Empty<string>() }, context);
        // Both link ids are passed, technology to operation and operation to material. The one
        // location filled on the material comes back.
        Assert.Equal(["/Materials/Steel 45"], (await PostAsync(admin, "api/objects/find-all-polynom-locations", new[] { operationLink, materialLink }, context)).Body.EnumerateArray().Select(item => item.GetString()));
        // An unknown link id makes the whole request 404.
        Assert.Equal(HttpStatusCode.NotFound, (await PostAsync(admin, "api/objects/find-all-polynom-locations", new[] { 999999 }, context)).Status);

        // One item deletes the material under its link, an unknown object is reported as not deleted.
        var deleted = (await PostAsync(admin, "api/objects/delete-multiple", new object[] { new { objectId = material, parentId = operation, linkId = materialLink }, new { objectId = 999999 } }, context)).Body;
        // Results come back in the order of the request items, so the known material is first
        // (true) and 999999 second (false).
        Assert.Equal([true, false], deleted.EnumerateArray().Select(item => item.GetProperty("wasDelete").GetBoolean()));
        // Once the material is deleted, the operation has no children left over the link.
        Assert.Empty(Ids(await PostAsync(admin, "api/objects/find-linked-same-objects", new { objectsIds = new[] { operation }, linkType = Consists }, context)));
    }

    #endregion

    #region ObjectController

    [Fact]
    public async Task ObjectIsDescribedLinkedVerifiedVersionedAndDeleted()
    {
        // The checkout id is kept to compare with what get-checkout returns.
        var (admin, context, technology, checkout) = await TechnologyInCheckoutAsync("О-Т");
        var (operationLink, operation) = await CreateChildAsync(admin, context, technology, 2, "О-О", 1);
        // The document is type 8 and linked with link type 2, so it appears under get-documents
        // but not among the link type 1 children.
        var (documentLink, document) = await CreateChildAsync(admin, context, technology, 8, "О-Д", 2);

        // The body is null and the context header is set, so the info reflects the object as seen
        // in the admin's checkout.
        var info = (await PostAsync(admin, $"api/objects/{technology}/get-info", null, context)).Body;
        Assert.Equal(("О-Т", "admin"), (info.GetProperty("name").GetString(), info.GetProperty("checkoutAction").GetProperty("authorName").GetString()));
        // Sent without context; the unknown id alone yields 404.
        Assert.Equal(HttpStatusCode.NotFound, (await PostAsync(admin, "api/objects/999999/get-info")).Status);
        // ReadAsync asserts 200, and the answer text equals the checkout id's decimal form.
        Assert.Equal(checkout.ToString(), await ReadAsync(admin, $"api/objects/{technology}/get-checkout"));

        Assert.Equal([document], (await PostAsync(admin, $"api/objects/{technology}/get-documents", null, context)).Body.EnumerateArray().Select(item => item.GetProperty("sourceObject").GetProperty("id").GetInt32()));
        // Entries of get-linked-objects carry the link id in "id", so the expected value is the
        // link, not the operation.
        Assert.Equal([operationLink], Ids(await PostAsync(admin, $"api/objects/{technology}/get-linked-objects", new { linksTypes = new[] { Consists } }, context)));
        // Queried from the child with reverse set, the same link comes back.
        Assert.Equal([operationLink], Ids(await PostAsync(admin, $"api/objects/{operation}/get-linked-objects", new { linksTypes = new[] { Consists }, reverse = true }, context)));
        // Adding an object-type filter by type name drops the operation, leaving nothing.
        Assert.Empty(Ids(await PostAsync(admin, $"api/objects/{technology}/get-linked-objects", new { linksTypes = new[] { Consists }, objectsTypes = new[] { "Материал" } }, context)));
        // get-parents returns entries whose sourceObject is the parent, here the technology.
        Assert.Equal([technology], (await PostAsync(admin, $"api/objects/{operation}/get-parents", null, context)).Body.EnumerateArray().Select(item => item.GetProperty("sourceObject").GetProperty("id").GetInt32()));

        // The shipped type has no Verify script and no functions.
        Assert.Empty((await PostAsync(admin, $"api/objects/{technology}/verify", null, context)).Body.EnumerateArray());
        // An unknown function name gives 404, not an empty result.
        Assert.Equal(HttpStatusCode.NotFound, (await PostAsync(admin, $"api/objects/{technology}/type-functions/execute-by-name", new { functionName = "Missing" }, context)).Status);

        // States: the type's two, the object moved to the second; a state the model lacks is not found.
        Assert.Equal([1, 2], Ids(await PostAsync(admin, $"api/objects/{operation}/states/get-available", null, context)));
        // The body is the bare state id 2, and success is 204 with no content.
        Assert.Equal(HttpStatusCode.NoContent, (await PostAsync(admin, $"api/objects/{operation}/states/update", 2, context)).Status);
        // get-info then shows the new stateId.
        Assert.Equal(2, (await PostAsync(admin, $"api/objects/{operation}/get-info", null, context)).Body.GetProperty("stateId").GetInt32());
        // State 99 is not in the model, so the update answers 404.
        Assert.Equal(HttpStatusCode.NotFound, (await PostAsync(admin, $"api/objects/{operation}/states/update", 99, context)).Status);

        // A new version of the operation takes over its link from the technology.
        var version = (await PostAsync(admin, $"api/objects/{operation}/create-version", new { linkIds = new[] { operationLink }, parentLinkId = operationLink, defaultVersionSegmentIndex = 1 }, context)).Body;
        var target = version.GetProperty("targetObject");
        Assert.Equal(("1.1", operation), (target.GetProperty("version").GetString(), target.GetProperty("familyId").GetInt32()));
        // Exactly one new link is expected, one per entry in linkIds.
        var newLink = version.GetProperty("linkIds").EnumerateArray().Single().GetInt32();
        // The technology's link type 1 children now hold only the new link; the old operationLink
        // no longer appears.
        Assert.Equal([newLink], Ids(await PostAsync(admin, $"api/objects/{technology}/get-linked-objects", new { linksTypes = new[] { Consists } }, context)));
        // A technology created plainly here reports templatedState 0.
        Assert.Equal(0, (await PostAsync(admin, $"api/objects/{technology}/get-variative-data", null, context)).Body.GetProperty("templatedState").GetInt32());
        Assert.Equal(HttpStatusCode.NotFound, (await PostAsync(admin, "api/objects/999999/get-variative-data", null, context)).Status);

        // Delete: a parent without a link is refused, a linked child goes with its link, an object with a parent is kept, the root goes.
        Assert.Equal(HttpStatusCode.UnprocessableEntity, (await PostAsync(admin, $"api/objects/{document}/delete", new { objectId = document, parentId = technology }, context)).Status);
        Assert.True((await PostAsync(admin, $"api/objects/{document}/delete", new { objectId = document, parentId = technology, linkId = documentLink }, context)).Body.GetProperty("wasDelete").GetBoolean());
        // The document went with its link, so the technology lists no documents.
        Assert.Empty((await PostAsync(admin, $"api/objects/{technology}/get-documents", null, context)).Body.EnumerateArray());
        // The body's objectId 0 does not name the version in the path; only a non-OK status is
        // asserted, whatever its code.
        Assert.False((await PostAsync(admin, $"api/objects/{target.GetProperty("id").GetInt32()}/delete", new { objectId = 0 }, context)).Status is HttpStatusCode.OK);
        // The root has no parent, so it is deleted outright.
        Assert.True((await PostAsync(admin, $"api/objects/{technology}/delete", new { objectId = technology }, context)).Body.GetProperty("wasDelete").GetBoolean());
        // A second delete of the same id finds nothing and answers 404.
        Assert.Equal(HttpStatusCode.NotFound, (await PostAsync(admin, $"api/objects/{technology}/delete", new { objectId = technology }, context)).Status);
    }

    [Fact]
    public async Task LinkedObjectsAreFilteredByTheirOwnState()
    {
        // Two operations are created, and only the first is moved to state 2.
        var (admin, context, technology, _) = await TechnologyInCheckoutAsync("О-С");
        var (approvedLink, approved) = await CreateChildAsync(admin, context, technology, 2, "О-С1", 1);
        var (designLink, _) = await CreateChildAsync(admin, context, technology, 2, "О-С2", 1);
        Assert.Equal(HttpStatusCode.NoContent, (await PostAsync(admin, $"api/objects/{approved}/states/update", 2, context)).Status);

        // objectsStates filters by state name, so only the link to the moved operation matches.
        Assert.Equal([approvedLink], Ids(await PostAsync(admin, $"api/objects/{technology}/get-linked-objects", new { linksTypes = new[] { Consists }, objectsStates = new[] { "Утверждено" } }, context)));
        // The other operation stayed in its initial state, so filtering by that state name returns
        // only its link.
        Assert.Equal([designLink], Ids(await PostAsync(admin, $"api/objects/{technology}/get-linked-objects", new { linksTypes = new[] { Consists }, objectsStates = new[] { "Проектирование" } }, context)));
    }

    #endregion

    #region ObjectAttributesController

    [Fact]
    public async Task AttributesAreReadChangedRenamedAndFilledFromReferenceData()
    {
        // The attribute tests work on the checkout's context unless a call omits it on purpose.
        var (admin, context, technology, _) = await TechnologyInCheckoutAsync("А-Т");

        // Editable in the checkout, read-only outside it.
        var attributes = (await PostAsync(admin, $"api/objects/{technology}/attributes/get-all", null, context)).Body;
        // The shipped technology type has exactly these three attributes, in this order.
        Assert.Equal(["Обозначение", "Наименование", "Примечание"], attributes.EnumerateArray().Select(item => item.GetProperty("name").GetString()));
        // With the checkout context, every attribute is editable.
        Assert.All(attributes.EnumerateArray(), item => Assert.False(item.GetProperty("isReadOnly").GetBoolean()));
        // Without context the object is read outside the checkout, and every attribute is
        // read-only.
        Assert.All((await PostAsync(admin, $"api/objects/{technology}/attributes/get-all")).Body.EnumerateArray(), item => Assert.True(item.GetProperty("isReadOnly").GetBoolean()));

        // UpdateAsync wraps the value as JSON text, so a 204 means the wrapped form was accepted.
        Assert.Equal(HttpStatusCode.NoContent, (await UpdateAsync(admin, context, technology, "Наименование", "Сборка")).Status);
        var named = (await PostAsync(admin, $"api/objects/{technology}/attributes/get-by-names", new[] { "Наименование" }, context)).Body.EnumerateArray().Single();
        // The attribute's value is an object holding its own value field, hence the two
        // GetProperty calls.
        Assert.Equal("Сборка", named.GetProperty("value").GetProperty("value").GetString());
        // The key attribute renames the object.
        Assert.Equal(HttpStatusCode.NoContent, (await UpdateAsync(admin, context, technology, "Обозначение", "А-Т1")).Status);
        // get-info's name follows the new key attribute value.
        Assert.Equal("А-Т1", (await PostAsync(admin, $"api/objects/{technology}/get-info", null, context)).Body.GetProperty("name").GetString());

        // An attribute name the type lacks gives 404.
        Assert.Equal(HttpStatusCode.NotFound, (await UpdateAsync(admin, context, technology, "Масса", "1")).Status);
        // An unknown object id gives 404 even inside a valid context.
        Assert.Equal(HttpStatusCode.NotFound, (await UpdateAsync(admin, context, 999999, "Наименование", "1")).Status);
        // The value "[1]" is parsed as JSON but is an array rather than the wrapped object
        // UpdateAsync sends, so the server answers 422.
        Assert.Equal(HttpStatusCode.UnprocessableEntity, (await PostAsync(admin, $"api/objects/{technology}/attributes/update-by-name", new { name = "Наименование", value = "[1]" }, context)).Status);

        // The material's name is bound to the reference data: filled from the object at the location.
        var (_, material) = await CreateChildAsync(admin, context, (await CreateChildAsync(admin, context, technology, 2, "А-О", 1)).Id, 4, "А-М", 1);
        // With an empty names list the server still fills the material's one bound attribute, so
        // exactly one result is expected.
        var filled = (await PostAsync(admin, $"api/objects/{material}/attributes/fill-external-data", new { location = "/Materials/Steel 45", names = Array.Empty<string>() }, context)).Body.EnumerateArray().Single();
        Assert.True(filled.GetProperty("wasFilled").GetBoolean());
        named = (await PostAsync(admin, $"api/objects/{material}/attributes/get-by-names", new[] { "Наименование" }, context)).Body.EnumerateArray().Single();
        // externalId keeps the location the value was filled from.
        Assert.Equal(("Сталь 45", "/Materials/Steel 45"), (named.GetProperty("value").GetProperty("value").GetString(), named.GetProperty("externalId").GetString()));
        // The technology has no attribute bound to external data.
        Assert.Equal(HttpStatusCode.NotFound, (await PostAsync(admin, $"api/objects/{technology}/attributes/fill-external-data", new { location = "/Materials/Steel 45", names = Array.Empty<string>() }, context)).Status);

        // In the approved state the attributes can only be read.
        await PostAsync(admin, $"api/objects/{technology}/states/update", 2, context);
        // After the move to state 2, the same kind of update that succeeded before answers 422.
        Assert.Equal(HttpStatusCode.UnprocessableEntity, (await UpdateAsync(admin, context, technology, "Наименование", "Сборка 2")).Status);
    }

    #endregion

    #region ObjectFilesController

    [Fact]
    public async Task FilesAreAddedReadAndDeleted()
    {
        var (admin, context, technology, _) = await TechnologyInCheckoutAsync("Ф-Т");
        // The offset is +03:00, so the server's UTC answer shows a time three hours earlier with a
        // Z suffix.
        var created = new DateTimeOffset(2024, 5, 1, 10, 0, 0, TimeSpan.FromHours(3));
        // Form part names are Data for the file bytes with a file name, FileName, and
        // DateTimeCreated in round-trip "O" format.
        var form = new MultipartFormDataContent
        {
            { new ByteArrayContent("Текст файла"u8.ToArray()), "Data", "a.txt" },
            { new StringContent("a.txt"), "FileName" },
            { new StringContent(created.ToString("O")), "DateTimeCreated" },
        };
        // SendAsync sends HttpContent as given, so the multipart form goes out unchanged, with the
        // context header added.
        var file = (await PostAsync(admin, $"api/objects/{technology}/files/add", form, context)).Body;
        // The size is 21 bytes of UTF-8: ten Cyrillic letters at two bytes each plus one space.
        Assert.Equal(("a.txt", 21, "2024-05-01T07:00:00Z"), (file.GetProperty("name").GetString(), file.GetProperty("size").GetInt32(), file.GetProperty("creationDate").GetString()));
        var id = file.GetProperty("id").GetInt32();
        Assert.Equal([id], Ids(await PostAsync(admin, $"api/objects/{technology}/files/get-all", null, context)));
        // get-content returns the raw file text, not JSON, so ReadAsync is used.
        Assert.Equal("Текст файла", await ReadAsync(admin, $"api/objects/{technology}/files/{id}/get-content", context));

        // Deleting a file answers 204 with no body.
        Assert.Equal(HttpStatusCode.NoContent, (await PostAsync(admin, $"api/objects/{technology}/files/{id}/delete", null, context)).Status);
        Assert.Empty(Ids(await PostAsync(admin, $"api/objects/{technology}/files/get-all", null, context)));
        // PostAsync is used here because ReadAsync would assert 200.
        Assert.Equal(HttpStatusCode.NotFound, (await PostAsync(admin, $"api/objects/{technology}/files/{id}/get-content", null, context)).Status);
        // A second delete of the same file answers 404.
        Assert.Equal(HttpStatusCode.NotFound, (await PostAsync(admin, $"api/objects/{technology}/files/{id}/delete", null, context)).Status);
        // Without context, an unknown object is reported as 404 before any file lookup.
        Assert.Equal(HttpStatusCode.NotFound, (await PostAsync(admin, "api/objects/999999/files/get-all")).Status);
        // A form without the file's content is the validation problem.
        Assert.Equal(HttpStatusCode.BadRequest, (await PostAsync(admin, $"api/objects/{technology}/files/add", new MultipartFormDataContent { { new StringContent("b.txt"), "FileName" } }, context)).Status);
    }

    #endregion

    #region ObjectNumeratorsController

    [Fact]
    public async Task NumeratorsAreSwitchedPerObject()
    {
        var (admin, context, technology, _) = await TechnologyInCheckoutAsync("Н-Т");
        // The shipped model gives a technology a single numerator, enabled at first.
        Assert.Equal([true], await EnabledAsync());
        // The list is the whole selection: the numerator left out is switched off.
        Assert.Equal(HttpStatusCode.NoContent, (await PostAsync(admin, $"api/objects/{technology}/numerators/update", Array.Empty<int>(), context)).Status);
        // An empty list switches the one numerator off rather than leaving it unchanged.
        Assert.Equal([false], await EnabledAsync());
        Assert.Equal(HttpStatusCode.NotFound, (await PostAsync(admin, "api/objects/999999/numerators/get-all", null, context)).Status);

        // The list is sorted by id so the comparison does not depend on the server's order.
        async Task<IEnumerable<bool>> EnabledAsync() =>
            (await PostAsync(admin, $"api/objects/{technology}/numerators/get-all", null, context)).Body.EnumerateArray().OrderBy(item => item.GetProperty("id").GetInt32()).Select(item => item.GetProperty("isEnabled").GetBoolean());
    }

    #endregion

    #region ObjectPermissionsController

    [Fact]
    public async Task PermissionsAreGrantedByGuidsAndByEntities()
    {
        var (admin, context, technology, _) = await TechnologyInCheckoutAsync("П-Т");
        // The imported ACL gives a new technology one entry: owner type 3 with permissions 1024.
        Assert.Equal([("9aa19f1a-a588-4559-8428-f2c2c52698a9", 3, 1024)], await PermissionsAsync());

        // The user is found by the organization server, the unknown subject comes back as a warning.
        var unknown = Guid.NewGuid().ToString();
        // update-by-guids takes key/value pairs of owner id and rights. The answer is a list of
        // warnings, not the new ACL.
        var warnings = (await PostAsync(admin, $"api/objects/{technology}/permissions/update-by-guids", new[] { new { key = ServerFixture.UserGuid, value = 3 }, new { key = unknown, value = 1 } }, context)).Body;
        // Only the unknown GUID is warned about; the known user produces no warning.
        Assert.Equal([unknown], warnings.EnumerateArray().Select(item => item.GetProperty("owner").GetProperty("id").GetString()));
        Assert.Equal(HttpStatusCode.OK, (await PostAsync(admin, $"api/objects/{technology}/permissions/update-by-entities", new[] { new { owner = new { id = PostGuid, type = 2 }, permissions = 1 } }, context)).Status);
        // The original entry is kept and the two new owners follow in the order granted. The
        // unknown GUID is not added.
        Assert.Equal([("9aa19f1a-a588-4559-8428-f2c2c52698a9", 3, 1024), (ServerFixture.UserGuid, 3, 3), (PostGuid, 2, 1)], await PermissionsAsync());
        Assert.Equal(HttpStatusCode.NotFound, (await PostAsync(admin, "api/objects/999999/permissions/get-all")).Status);

        // Each entry is reduced to owner id, owner type and permissions so the lists can be
        // compared as tuples.
        async Task<IEnumerable<(string?, int, int)>> PermissionsAsync() =>
            (await PostAsync(admin, $"api/objects/{technology}/permissions/get-all", null, context)).Body.EnumerateArray()
                .Select(item => (item.GetProperty("owner").GetProperty("id").GetString(), item.GetProperty("owner").GetProperty("type").GetInt32(), item.GetProperty("permissions").GetInt32()));
    }

    [Fact]
    public async Task ReadOnlyRightsShowTheObjectReadOnlyToTheUser()
    {
        // The admin's checkout id is needed to check the object in before the user takes it.
        var (admin, context, technology, checkout) = await TechnologyInCheckoutAsync("П-Ч");
        // The user gets rights value 1 on the technology.
        await PostAsync(admin, $"api/objects/{technology}/permissions/update-by-guids", new[] { new { key = ServerFixture.UserGuid, value = 1 } }, context);
        // The check-in goes through the document-management server, using the checkout's id text
        // as its name, so the user can then check the technology out.
        using (var pdm = await PdmAsync(admin))
            (await pdm.PostAsJsonAsync("api/v4/CheckOut/check-in-2", new { checkOutName = checkout.ToString() })).EnsureSuccessStatusCode();

        // The user takes the technology in a checkout of his own, yet may only read it.
        using var user = await server.LoginAsync("user", "user");
        // The user gets a document-management session of his own, cloned from his login.
        using var userPdm = await PdmAsync(user);
        // The checkout id arrives as a quoted JSON string, so the quotes are trimmed before
        // parsing.
        var userCheckout = (await userPdm.GetStringAsync("api/v4/CheckOut/check-out?typeName=Технология&productName=П-Ч&versionNumber=1")).Trim('"');
        // The context names the user's checkout, so the object is read as the user sees it there.
        var source = (await PostAsync(user, "api/objects/get-by-id", technology, new { checkoutId = int.Parse(userCheckout), objectId = technology, typeId = 1 })).Body.GetProperty("sourceObject");
        // Access level 1 matches the rights granted above, and the object is marked read-only.
        Assert.Equal((1, true), (source.GetProperty("accessLevel").GetInt32(), source.GetProperty("isReadOnly").GetBoolean()));
    }

    #endregion

    #region ObjectSecondaryViewsController

    [Fact]
    public async Task SecondaryViewsOfADocumentAreListedAndRead()
    {
        // No checkout is used here, so objects are created and read without context.
        var admin = await AdminAsync();
        var document = (await PostAsync(admin, "api/objects/create", new { typeId = 8, name = "В-Д" })).Body.GetProperty("id").GetInt32();
        var technology = (await PostAsync(admin, "api/objects/create", new { typeId = 1, name = "В-Т" })).Body.GetProperty("id").GetInt32();
        // A new document has no secondary views.
        Assert.Empty((await PostAsync(admin, $"api/objects/{document}/secondary-views/get-all")).Body.EnumerateArray());
        // get-current answers 204 when no view exists yet.
        Assert.Equal(HttpStatusCode.NoContent, (await PostAsync(admin, $"api/objects/{document}/secondary-views/get-current")).Status);

        // Two revisions saved by the document-management client (as the report builder saves its PDF).
        using var pdm = await PdmAsync(admin);
        // Each save adds a revision under the document, with the file part named as a PDF.
        foreach (var content in new[] { "PDF-1", "PDF-2" })
            (await pdm.PostAsync("api/v4/SecondaryView/save-secondary-view", new MultipartFormDataContent
            {
                { new StringContent(document.ToString()), "objectId" },
                { new StringContent(content), "file", "В-Д.pdf" },
            })).EnsureSuccessStatusCode();

        // Revisions are numbered "1" and "2" in save order.
        Assert.Equal(["1", "2"], (await PostAsync(admin, $"api/objects/{document}/secondary-views/get-all")).Body.EnumerateArray().Select(item => item.GetProperty("number").GetString()));
        // The current view is the last one saved.
        var current = (await PostAsync(admin, $"api/objects/{document}/secondary-views/get-current")).Body;
        Assert.Equal(("2", "pdf"), (current.GetProperty("number").GetString(), current.GetProperty("fileExtension").GetString()));
        var id = current.GetProperty("id").GetInt32();
        // The body is the bare view id; looking it up returns the same revision.
        Assert.Equal("2", (await PostAsync(admin, $"api/objects/{document}/secondary-views/get-by-id", id)).Body.GetProperty("number").GetString());
        // The content is returned as plain text, the second saved payload.
        Assert.Equal("PDF-2", await ReadAsync(admin, $"api/objects/{document}/secondary-views/{id}/get-content"));

        // An unknown view id answers 404.
        Assert.Equal(HttpStatusCode.NotFound, (await PostAsync(admin, $"api/objects/{document}/secondary-views/get-by-id", 999999)).Status);
        Assert.Equal(HttpStatusCode.NotFound, (await PostAsync(admin, $"api/objects/{document}/secondary-views/999999/get-content")).Status);
        // An unknown object answers 404 before any view lookup.
        Assert.Equal(HttpStatusCode.NotFound, (await PostAsync(admin, "api/objects/999999/secondary-views/get-all")).Status);
        // A technology is not a document.
        Assert.Equal(HttpStatusCode.UnprocessableEntity, (await PostAsync(admin, $"api/objects/{technology}/secondary-views/get-all")).Status);
    }

    #endregion

    #region Helpers

    /// <summary>A new admin login on the model prepared once per fixture.</summary>
    private async Task<HttpClient> AdminAsync()
    {
        // The model is prepared before each login, and later tests just await the finished task.
        await Models.GetValue(server, PrepareModelAsync);
        // Every call returns a new client; most tests never dispose it.
        return await server.LoginAsync();
    }

    /// <summary>Restore and import of the shipped model.</summary>
    private static async Task PrepareModelAsync(ServerFixture server)
    {
        // A separate admin client, disposed once both actions are done.
        using var admin = await server.LoginAsync();
        // Restore runs first and import after it, each awaited so they never overlap.
        await ServerFixture.RunActionAsync(admin, ServerFixture.RestoreModelAction);
        await ServerFixture.RunActionAsync(admin, ServerFixture.ImportModelAction);
    }

    /// <summary>A technology created by the objects job and checked out in the stand-in; the context of the calls made in that checkout.</summary>
    private async Task<(HttpClient Admin, object Context, int Technology, int Checkout)> TechnologyInCheckoutAsync(string name)
    {
        // Waits for the model before creating anything.
        var admin = await AdminAsync();
        // The object is created outside any checkout, and its id comes from the answer's id field.
        var technology = (await PostAsync(admin, "api/objects/create", new { typeId = 1, name })).Body.GetProperty("id").GetInt32();
        // This session only serves the check-out call and is disposed on return.
        using var pdm = await PdmAsync(admin);
        // The name is URL-escaped because it is put into the query string. The quoted id in the
        // answer is trimmed and parsed.
        var checkout = int.Parse((await pdm.GetStringAsync($"api/v4/CheckOut/check-out?typeName=Технология&productName={Uri.EscapeDataString(name)}&versionNumber=1")).Trim('"'));
        // The anonymous context object is what SendAsync serializes into the tech-data-context
        // header.
        return (admin, new { checkoutId = checkout, objectId = technology, typeId = 1 }, technology, checkout);
    }

    /// <summary>A client of the stand-in's document-management server in a session of its own (as the desktop client has).</summary>
    private async Task<HttpClient> PdmAsync(HttpClient admin)
    {
        // The client comes from the fixture for this login and then gets a session of its own.
        var pdm = server.PdmClient(admin);
        // clone-session answers a JSON string, which becomes a session header sent with every
        // later call on this client.
        pdm.DefaultRequestHeaders.Add("web-loodsman-session", await (await pdm.PostAsync("api/v4/Auth/clone-session", null)).Content.ReadFromJsonAsync<string>());
        return pdm;
    }

    /// <summary>
    /// Creates a child under parent over the given link type. The answer is the new link, whose id
    /// is the link id and whose objectId2 is the child's id.
    /// </summary>
    private static async Task<(int Link, int Id)> CreateChildAsync(HttpClient admin, object context, int parent, int typeId, string name, int linkTypeId)
    {
        var link = (await PostAsync(admin, $"api/objects/{parent}/children/create", new { typeId, name, linkTypeId }, context)).Body;
        return (link.GetProperty("id").GetInt32(), link.GetProperty("objectId2").GetInt32());
    }

    /// <summary>
    /// The value is wrapped twice: value "Сборка" becomes the JSON text {"value":"Сборка"}, which
    /// is then sent as a string field of the outer body.
    /// </summary>
    private static Task<(HttpStatusCode Status, JsonElement Body)> UpdateAsync(HttpClient admin, object context, int id, string name, string value) =>
        PostAsync(admin, $"api/objects/{id}/attributes/update-by-name", new { name, value = JsonSerializer.Serialize(new { value }) }, context);

    /// <summary>
    /// Reads the id of each array entry. It throws if the answer's body is not a JSON array.
    /// </summary>
    private static IEnumerable<int> Ids((HttpStatusCode Status, JsonElement Body) answer) =>
        answer.Body.EnumerateArray().Select(item => item.GetProperty("id").GetInt32());

    /// <summary>Posts JSON (or the given content) with the tech-data-context header when a context is given; the answer's JSON.</summary>
    private static async Task<(HttpStatusCode Status, JsonElement Body)> PostAsync(HttpClient client, string path, object? body = null, object? context = null)
    {
        // The status is returned whatever it is; only the text decides whether JSON is parsed.
        var (status, text) = await SendAsync(client, path, body, context);
        // Only text starting with { or [ is parsed; empty or other text gives a default element.
        // Reading properties from that default element throws. Clone lets the element outlive the
        // parsed document.
        return (status, text.Length > 0 && text[0] is '{' or '[' ? JsonDocument.Parse(text).RootElement.Clone() : default);
    }

    /// <summary>The answer's text of a successful post without a body.</summary>
    private static async Task<string> ReadAsync(HttpClient client, string path, object? context = null)
    {
        // The context header is added only when a context is passed, as in every other call.
        var (status, text) = await SendAsync(client, path, null, context);
        // Only a 200 answer is accepted; any other status fails the test here.
        Assert.Equal(HttpStatusCode.OK, status);
        return text;
    }

    private static async Task<(HttpStatusCode Status, string Text)> SendAsync(HttpClient client, string path, object? body, object? context)
    {
        // HttpContent such as a multipart form is sent as given. Any other body, null included, is
        // serialized as JSON.
        using var request = new HttpRequestMessage(HttpMethod.Post, path) { Content = body as HttpContent ?? JsonContent.Create(body) };
        // Without a context no header is sent, and the server treats the call as made outside any
        // checkout.
        if (context is not null)
            request.Headers.Add("tech-data-context", JsonSerializer.Serialize(context));
        // The answer is disposed on return, so its text is read before leaving.
        using var answer = await client.SendAsync(request);
        return (answer.StatusCode, await answer.Content.ReadAsStringAsync());
    }

    #endregion
}
