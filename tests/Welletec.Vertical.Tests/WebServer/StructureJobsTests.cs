/*
 * Drives the server's structure endpoints end to end over HTTP and checks both their answers and
 * their status codes. Each test calls TechnologyInCheckoutAsync to get its own objects, checkout
 * and context, builds children with CreateChildAsync, and sends every call through PostAsync.
 * PostAsync puts the JSON context into the tech-data-context header and gives back the status
 * together with the parsed body. Link entries are made directly in the PDM server by
 * CreateEntriesAsync, and DynamicContext extends a context with a dynamic rule. All tests of the
 * class share one ServerFixture, so whatever one test creates is still there for the next.
 */
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Welletec.Vertical.Tests.WebServer;

/// <summary>
/// The structure jobs of the web server (children, gathering, links, link entries, the client's
/// objects tree, the dynamic structure) through its host and the stand-in, on the shipped model
/// with the PDM metadata imported and the shipped presentation models restored. Edits are made in
/// a checkout of the technology taken in the stand-in, as the client takes it.
/// </summary>
public class StructureJobsTests(ServerFixture server) : IClassFixture<ServerFixture>
{
    /// <summary>
    /// Column specs sent to the tree endpoints, which give the columns back in this order. Tests
    /// therefore read the name at index 0 and the quantity at index 2; a fresh operation link, for
    /// example, comes back as ["ТД2-О1", "5", ""].
    /// </summary>
    private static readonly string[] Columns = ["0:KeyAttribute", "2:Порядок", "0:Quantity"];

    #region ObjectChildrenController

    /// <summary>
    /// Each test passes its own name to TechnologyInCheckoutAsync. The fixture's data lives for the
    /// whole class, so distinct names keep one test's technologies, children and checkouts apart
    /// from another's.
    /// </summary>
    [Fact]
    public async Task ChildrenAreCreatedCopiedMovedAndNumbered()
    {
        // This test uses only the admin client, the context and the two technologies; the PDM
        // client, checkout name and material are discarded.
        var (admin, _, _, context, technology, other, _) = await TechnologyInCheckoutAsync("ТД");

        var link1 = await CreateChildAsync(admin, context, technology, "ТД-О1");
        var link2 = await CreateChildAsync(admin, context, technology, "ТД-О2");
        // Each new child is put last and the children are numbered (start 5, step 5).
        Assert.Equal([("ТД-О1", 5), ("ТД-О2", 10)], await ChildrenAsync(admin, context, technology));

        // Renumbering follows the position attribute: a smaller position goes first.
        await PostAsync(admin, $"api/links/{link2}/attributes/update-by-name", new { name = "Порядок", value = "{\"value\":1}" }, context);
        // Trace: link1 still holds 5 and link2 now holds 1. Sorting by position puts link2 before
        // link1, and the numerator's 5-by-5 steps give them 5 and 10.
        Assert.Equal(HttpStatusCode.OK, (await PostAsync(admin, $"api/objects/{technology}/children/renumerate", new { filter = "" }, context)).Status);
        Assert.Equal([("ТД-О2", 5), ("ТД-О1", 10)], await ChildrenAsync(admin, context, technology));

        // Reordering gives positions 1, 2, ... in the order of the positions.
        await PostAsync(admin, $"api/links/{link2}/attributes/update-by-name", new { name = "Порядок", value = "{\"value\":50}" }, context);
        // After the renumbering link1 holds 10, and link2 is then set to 50, so link1 comes first.
        // Reorder answers a linkId and order pair per link, which is why its body is read here
        // instead of calling ChildrenAsync.
        var (_, reordered) = await PostAsync(admin, $"api/objects/{technology}/children/reorder", new { filter = "" }, context);
        Assert.Equal([(link1, 1), (link2, 2)], reordered.EnumerateArray().Select(item => (item.GetProperty("linkId").GetInt32(), item.GetProperty("order").GetInt32())));

        // A copy of the first child, its own object, is put last.
        var object1 = (await PostAsync(admin, "api/links/get-by-id", link1, context)).Body.GetProperty("objectId2").GetInt32();
        // A copy is requested by the object together with the link that leads to it. The checks
        // below expect an empty errorsMessages and an objectid different from the source, which
        // means a separate object was made.
        var (_, copies) = await PostAsync(admin, $"api/objects/{technology}/children/create-copy", new { objects = new[] { new { objectId = object1, linkId = link1 } } }, context);
        var copy = Assert.Single(copies.EnumerateArray());
        Assert.Empty(copy.GetProperty("errorsMessages").EnumerateArray());
        Assert.NotEqual(object1, copy.GetProperty("objectid").GetInt32());
        var children = await ChildrenAsync(admin, context, technology);
        // Two created children plus one copy make three.
        Assert.Equal(3, children.Count);
        // The copy is put last, so it sits at index 2, and its name starts with the source's name
        // followed by " - копия".
        Assert.StartsWith("ТД-О1 - копия", children[2].Name);

        // Moving the first child to the other technology.
        var (status, moved) = await PostAsync(admin, $"api/objects/{other}/children/add-moving", new { objectId = object1, linkId = link1 }, context);
        // add-moving answers the moved link, whose parent objectId1 is checked next.
        Assert.Equal(HttpStatusCode.OK, status);
        // The moved link's parent is now the other technology.
        Assert.Equal(other, moved.GetProperty("objectId1").GetInt32());
        Assert.DoesNotContain(await ChildrenAsync(admin, context, technology), item => item.Name == "ТД-О1");
        // The other technology had no children before, and the moved child shows up there with
        // position 5.
        Assert.Equal([("ТД-О1", 5)], await ChildrenAsync(admin, context, other));

        // Dynamic mode: the children of the rule's links with their dynamic status.
        var approved = await GetAllAsync(admin, DynamicContext(context, 1), technology);
        // After the move the technology holds ТД-О2 and the copy, so rule 1 lists two children,
        // and neither satisfies that rule.
        Assert.Equal(2, approved.GetArrayLength());
        Assert.All(approved.EnumerateArray(), item => Assert.False(item.GetProperty("dynamicStatus").GetProperty("satisfiesDynamicRule").GetBoolean()));
        var byName = await GetAllAsync(admin, DynamicContext(context, 2), technology);
        Assert.Equal(2, byName.GetArrayLength());
        // Under rule 2 each child's versionIds is exactly its own object id, with nothing else in
        // the list.
        Assert.All(byName.EnumerateArray(), item => Assert.Equal([item.GetProperty("sourceObject").GetProperty("id").GetInt32()],
            item.GetProperty("dynamicStatus").GetProperty("versionIds").EnumerateArray().Select(id => id.GetInt32())));
    }

    /// <summary>
    /// The tests use 999999 and 999 as ids no object, link, type or numerator has, so each of these
    /// calls must come back as refused.
    /// </summary>
    [Fact]
    public async Task ChildrenJobsRefuseWhatTheyCheck()
    {
        // Only the admin client, the context and the two technologies are used; the other values
        // are discarded.
        var (admin, _, _, context, technology, other, _) = await TechnologyInCheckoutAsync("ТЕ");
        var link = await CreateChildAsync(admin, context, technology, "ТЕ-О1");
        // The child operation's id is read from the link's objectId2; later calls use it as a
        // moving source and as a parent with no children.
        var child = (await PostAsync(admin, "api/links/get-by-id", link, context)).Body.GetProperty("objectId2").GetInt32();

        // An unknown parent is answered with 404, both when reading its children and when creating
        // one under it.
        Assert.Equal(HttpStatusCode.NotFound, (await PostAsync(admin, "api/objects/999999/children/get-all", new { filter = "" }, context)).Status);
        Assert.Equal(HttpStatusCode.NotFound, (await PostAsync(admin, "api/objects/999999/children/create", new { typeId = 2, name = "Х", linkTypeId = 1 }, context)).Status);
        // An unknown type and a link type not joining the types; a name taken already (validation
        // problems, which ControllerBase.ValidationProblem answers with 400).
        Assert.Equal(HttpStatusCode.BadRequest, (await PostAsync(admin, $"api/objects/{technology}/children/create", new { typeId = 999, name = "Х", linkTypeId = 1 }, context)).Status);
        // A link type that doesn't exist is a validation problem (400) here, not a 404.
        Assert.Equal(HttpStatusCode.BadRequest, (await PostAsync(admin, $"api/objects/{technology}/children/create", new { typeId = 2, name = "Х", linkTypeId = 999 }, context)).Status);
        // Creating a second child with the name already used under this technology is refused as
        // well.
        Assert.Equal(HttpStatusCode.BadRequest, (await PostAsync(admin, $"api/objects/{technology}/children/create", new { typeId = 2, name = "ТЕ-О1", linkTypeId = 1 }, context)).Status);
        // A link not leading to the object named is reported in the copy's result.
        var (_, copies) = await PostAsync(admin, $"api/objects/{technology}/children/create-copy", new { objects = new[] { new { objectId = technology, linkId = link } } }, context);
        // Here objectId names the technology while the link leads to the child. That mismatch is
        // reported inside the single result item's errorsMessages.
        Assert.NotEmpty(Assert.Single(copies.EnumerateArray()).GetProperty("errorsMessages").EnumerateArray());
        // Moving: only inside the context's project, by a link leading to the object.
        Assert.Equal(HttpStatusCode.UnprocessableEntity, (await PostAsync(admin, $"api/objects/{other}/children/add-moving", new { objectId = other, linkId = link }, context)).Status);
        // An unknown link answers 404 even when the object and the target are both valid.
        Assert.Equal(HttpStatusCode.NotFound, (await PostAsync(admin, $"api/objects/{other}/children/add-moving", new { objectId = child, linkId = 999999 }, context)).Status);
        // An unknown target object answers 404 as well.
        Assert.Equal(HttpStatusCode.NotFound, (await PostAsync(admin, $"api/objects/999999/children/add-moving", new { objectId = child, linkId = link }, context)).Status);
        // An unknown numeratorId answers 404 even though the parent technology exists.
        Assert.Equal(HttpStatusCode.NotFound, (await PostAsync(admin, $"api/objects/{technology}/children/renumerate", new { numeratorId = 999, filter = "" }, context)).Status);
        // The operation made above has no children, and renumbering it answers 204 No Content,
        // whereas renumbering the technology in the first test answered 200.
        Assert.Equal(HttpStatusCode.NoContent, (await PostAsync(admin, $"api/objects/{child}/children/renumerate", new { filter = "" }, context)).Status);
        // Reordering under an unknown parent answers 404.
        Assert.Equal(HttpStatusCode.NotFound, (await PostAsync(admin, "api/objects/999999/children/reorder", new { filter = "" }, context)).Status);
    }

    [Fact]
    public async Task ChildCreatedUnderALinkTypeFilterIsGivenWhenItsTypeFits()
    {
        // Only the admin client, the context and the technology are needed.
        var (admin, _, _, context, technology, _, _) = await TechnologyInCheckoutAsync("ТФ");

        // "1[2]": an operation (type 2) under "Состоит из ..." (link type 1).
        var (status, link) = await PostAsync(admin, $"api/objects/{technology}/children/create", new { typeId = 2, name = "ТФ-О1", linkTypeId = 1, filter = "1[2]" }, context);
        // The filter is accepted together with a matching type, and the child is created.
        Assert.Equal(HttpStatusCode.OK, status);
        // The new link's parent objectId1 is the technology that was named in the route.
        Assert.Equal(technology, link.GetProperty("objectId1").GetInt32());
    }

    #endregion

    #region ObjectsGatheringController

    /// <summary>
    /// Gathering builds a link from the target object to the source link's child and carries over
    /// the chosen entries of the source link.
    /// </summary>
    [Fact]
    public async Task GatheringLinksTheChildrenToTheAssembly()
    {
        var (admin, pdm, _, context, technology, other, _) = await TechnologyInCheckoutAsync("ТС");
        var link = await CreateChildAsync(admin, context, technology, "ТС-О1");
        // Two entries are made on the PDM side for the one link, so the two gathering calls below
        // can each take one of them.
        var entries = await CreateEntriesAsync(pdm, link, 2);

        // One of the two entries of the link is taken into the assembly.
        var (status, links) = await PostAsync(admin, $"api/objects/{other}/children/add-gathering", new { linkIds = new[] { link }, linkTypeId = 1, gatheringAction = 0, entriesIds = new[] { entries[0] } }, context);
        // Action 0 with one entry id succeeds.
        Assert.Equal(HttpStatusCode.OK, status);
        // One source link gives exactly one link id in the answer.
        var gathered = Assert.Single(links.EnumerateArray()).GetInt32();
        // The gathered link hangs under the other technology.
        Assert.Equal(other, (await PostAsync(admin, "api/links/get-by-id", gathered, context)).Body.GetProperty("objectId1").GetInt32());
        Assert.Equal(["ТС-О1"], (await ChildrenAsync(admin, context, other)).Select(item => item.Name));
        // The PDM server reports exactly the one entry that was taken for the gathered link.
        Assert.Single((await pdm.GetFromJsonAsync<JsonElement>($"api/v4/ObjectInfo/links-entries?linkIds={gathered}")).EnumerateArray());
        // The source keeps its child.
        Assert.Equal(["ТС-О1"], (await ChildrenAsync(admin, context, technology)).Select(item => item.Name));

        // The other entry, gathered into the child already gathered, joins its link; another kind of gathering is refused.
        (status, links) = await PostAsync(admin, $"api/objects/{other}/children/add-gathering", new { linkIds = new[] { link }, linkTypeId = 1, gatheringAction = 0, entriesIds = new[] { entries[1] } }, context);
        // The second gathering succeeds too.
        Assert.Equal(HttpStatusCode.OK, status);
        // Instead of a new link, the answer repeats the link id of the first gathering.
        Assert.Equal([gathered], links.EnumerateArray().Select(item => item.GetInt32()));
        // That link now carries both entries.
        Assert.Equal(2, (await pdm.GetFromJsonAsync<JsonElement>($"api/v4/ObjectInfo/links-entries?linkIds={gathered}")).GetArrayLength());
        // With the link already gathered by action 0, action 1 on it is refused with 422.
        Assert.Equal(HttpStatusCode.UnprocessableEntity, (await PostAsync(admin, $"api/objects/{other}/children/add-gathering", new { linkIds = new[] { link }, linkTypeId = 1, gatheringAction = 1 }, context)).Status);

        // Action 5 is also refused with 422.
        Assert.Equal(HttpStatusCode.UnprocessableEntity, (await PostAsync(admin, $"api/objects/{other}/children/add-gathering", new { linkIds = new[] { link }, linkTypeId = 1, gatheringAction = 5 }, context)).Status);
        // An unknown link type answers 404.
        Assert.Equal(HttpStatusCode.NotFound, (await PostAsync(admin, $"api/objects/{other}/children/add-gathering", new { linkIds = new[] { link }, linkTypeId = 999, gatheringAction = 0 }, context)).Status);
        // An unknown target object answers 404.
        Assert.Equal(HttpStatusCode.NotFound, (await PostAsync(admin, "api/objects/999999/children/add-gathering", new { linkIds = new[] { link }, linkTypeId = 1, gatheringAction = 0 }, context)).Status);
        // An unknown source link answers 404.
        Assert.Equal(HttpStatusCode.NotFound, (await PostAsync(admin, $"api/objects/{other}/children/add-gathering", new { linkIds = new[] { 999999 }, linkTypeId = 1, gatheringAction = 0 }, context)).Status);
    }

    #endregion

    #region LinksController

    /// <summary>
    /// Covers a link's whole life: creation, quantity, order, attributes, filling from reference
    /// data, and deletion.
    /// </summary>
    [Fact]
    public async Task LinksAreCreatedChangedAndDeleted()
    {
        // This test needs the material but not the PDM client or the checkout name.
        var (admin, _, _, context, technology, _, material) = await TechnologyInCheckoutAsync("ТЛ");
        var link1 = await CreateChildAsync(admin, context, technology, "ТЛ-О1");
        var link2 = await CreateChildAsync(admin, context, technology, "ТЛ-О2");
        // Three children are created so that a move to the front can be seen in the order.
        var link3 = await CreateChildAsync(admin, context, technology, "ТЛ-О3");
        // The first child's operation becomes the parent of the new link to the material.
        var operation = (await PostAsync(admin, "api/links/get-by-id", link1, context)).Body.GetProperty("objectId2").GetInt32();

        // A link from the operation to the material, read back by its id.
        var (status, created) = await PostAsync(admin, "api/links/create", new { parentId = operation, childIds = new[] { material }, linkTypeId = 1 }, context);
        // Creating an operation-to-material link with link type 1 succeeds.
        Assert.Equal(HttpStatusCode.OK, status);
        // The answer holds a links array; one child id gives one link, whose id is read here.
        var link = Assert.Single(created.GetProperty("links").EnumerateArray()).GetProperty("id").GetInt32();
        var (_, read) = await PostAsync(admin, "api/links/get-by-id", link, context);
        // Reading the link by id returns its parent and child in objectId1 and objectId2.
        Assert.Equal((operation, material), (read.GetProperty("objectId1").GetInt32(), read.GetProperty("objectId2").GetInt32()));

        // The quantity of the quantitative link.
        Assert.Equal(HttpStatusCode.OK, (await PostAsync(admin, $"api/links/{link}/change-quantity", new { minQuantity = 2, maxQuantity = 3 }, context)).Status);
        // The operation's children are read through the tree using the class's column specs.
        var (_, items) = await PostAsync(admin, "api/client/objectsTree/get-child-items", new { parentObjectId = operation, columns = Columns }, context);
        // The quantity column (index 2) of the operation's only child shows "3", the maxQuantity
        // that was sent, not the minQuantity.
        Assert.Equal("3", Assert.Single(items.EnumerateArray()).GetProperty("columns")[2].GetString());

        // The third child put before the first.
        Assert.Equal(HttpStatusCode.OK, (await PostAsync(admin, $"api/links/{link3}/change-order", link1, context)).Status);
        // link3 moves ahead of link1, and link2 keeps its place after them.
        Assert.Equal(["ТЛ-О3", "ТЛ-О1", "ТЛ-О2"], (await ChildrenAsync(admin, context, technology)).Select(item => item.Name));

        // An attribute of a link changed and read back.
        Assert.Equal(HttpStatusCode.NoContent, (await PostAsync(admin, $"api/links/{link2}/attributes/update-by-name", new { name = "Порядок", value = "{\"value\":7}" }, context)).Status);
        // The value goes in as a JSON text string and comes back as an object, so 7 is read at
        // value.value.
        var (_, attributes) = await PostAsync(admin, $"api/links/{link2}/attributes/get-by-names", new[] { "Порядок" }, context);
        // The one attribute asked for comes back with the value just set.
        Assert.Equal(7, Assert.Single(attributes.EnumerateArray()).GetProperty("value").GetProperty("value").GetInt32());
        // An empty name list returns every attribute of the link, here these two in this order.
        Assert.Equal(["Порядок", "Признак сборки"], (await PostAsync(admin, $"api/links/{link2}/attributes/get-by-names", Array.Empty<string>(), context)).Body.EnumerateArray().Select(item => item.GetProperty("name").GetString()));

        // The position bound to the reference data is filled from the object at the location.
        var (_, filled) = await PostAsync(admin, $"api/links/{link2}/attributes/fill-external-data", new { location = "/Standard parts/Fasteners/Bolt M10x50", names = new[] { "Порядок" } }, context);
        // One name asked for gives one result.
        var result = Assert.Single(filled.EnumerateArray());
        // The position is bound to the reference data, so it is filled.
        Assert.True(result.GetProperty("wasFilled").GetBoolean());
        // The value filled from the object at that location is 5.
        Assert.Equal(5, result.GetProperty("attribute").GetProperty("value").GetProperty("value").GetInt32());
        (_, filled) = await PostAsync(admin, $"api/links/{link2}/attributes/fill-external-data", new { location = "/Materials/Steel 45", names = Array.Empty<string>() }, context);
        // With no names given, the call still returns one result.
        result = Assert.Single(filled.EnumerateArray());
        // That result is not filled.
        Assert.False(result.GetProperty("wasFilled").GetBoolean());
        // It carries a non-empty error message instead.
        Assert.NotEmpty(result.GetProperty("errorMessage").GetString()!);

        // Deleted, the link is gone.
        Assert.Equal(HttpStatusCode.NoContent, (await PostAsync(admin, $"api/links/{link}/delete", "", context)).Status);
        // After the 204 of the delete (whose body is the JSON string ""), reading the link by id
        // answers 404.
        Assert.Equal(HttpStatusCode.NotFound, (await PostAsync(admin, "api/links/get-by-id", link, context)).Status);
    }

    /// <summary>
    /// Each call here must be refused; the final call also needs the checkout name and the PDM
    /// client to save the checkout.
    /// </summary>
    [Fact]
    public async Task LinksJobsRefuseWhatTheyCheck()
    {
        // All seven values of the setup are used in this test.
        var (admin, pdm, checkout, context, technology, other, material) = await TechnologyInCheckoutAsync("ТМ");
        // A technology-to-operation link made through the children endpoint serves as the target
        // of the attribute, order and quantity checks.
        var link = await CreateChildAsync(admin, context, technology, "ТМ-О1");

        // An unknown link type is refused with 422 on creation, while an unknown parent or child
        // gives 404.
        Assert.Equal(HttpStatusCode.UnprocessableEntity, (await PostAsync(admin, "api/links/create", new { parentId = technology, childIds = new[] { material }, linkTypeId = 999 }, context)).Status);
        // An unknown parent answers 404.
        Assert.Equal(HttpStatusCode.NotFound, (await PostAsync(admin, "api/links/create", new { parentId = 999999, childIds = new[] { material }, linkTypeId = 1 }, context)).Status);
        // An unknown child answers 404.
        Assert.Equal(HttpStatusCode.NotFound, (await PostAsync(admin, "api/links/create", new { parentId = technology, childIds = new[] { 999999 }, linkTypeId = 1 }, context)).Status);
        // A technology is not made of materials.
        Assert.Equal(HttpStatusCode.UnprocessableEntity, (await PostAsync(admin, "api/links/create", new { parentId = technology, childIds = new[] { material }, linkTypeId = 1 }, context)).Status);
        // Reading an unknown link answers 404.
        Assert.Equal(HttpStatusCode.NotFound, (await PostAsync(admin, "api/links/get-by-id", 999999, context)).Status);
        // Deleting an unknown link answers 404.
        Assert.Equal(HttpStatusCode.NotFound, (await PostAsync(admin, "api/links/999999/delete", "", context)).Status);
        // Reading the attributes of an unknown link answers 404.
        Assert.Equal(HttpStatusCode.NotFound, (await PostAsync(admin, "api/links/999999/attributes/get-by-names", Array.Empty<string>(), context)).Status);
        // An attribute name the link doesn't have answers 404.
        Assert.Equal(HttpStatusCode.NotFound, (await PostAsync(admin, $"api/links/{link}/attributes/update-by-name", new { name = "Масса", value = "{}" }, context)).Status);
        // A known attribute with a value that is not valid JSON answers 422.
        Assert.Equal(HttpStatusCode.UnprocessableEntity, (await PostAsync(admin, $"api/links/{link}/attributes/update-by-name", new { name = "Порядок", value = "not json" }, context)).Status);
        // An attribute not bound to the reference data is not filled from it.
        Assert.Equal(HttpStatusCode.NotFound, (await PostAsync(admin, $"api/links/{link}/attributes/fill-external-data", new { location = "", names = new[] { "Признак сборки" } }, context)).Status);
        // A link asked to go in front of itself is refused with 422.
        Assert.Equal(HttpStatusCode.UnprocessableEntity, (await PostAsync(admin, $"api/links/{link}/change-order", link, context)).Status);
        // An unknown link answers 404 when its order is changed.
        Assert.Equal(HttpStatusCode.NotFound, (await PostAsync(admin, "api/links/999999/change-order", link, context)).Status);
        // The link of a technology to an operation has no quantity.
        Assert.Equal(HttpStatusCode.UnprocessableEntity, (await PostAsync(admin, $"api/links/{link}/change-quantity", new { minQuantity = 1, maxQuantity = 1 }, context)).Status);
        // An unknown link answers 404 when its quantity is changed.
        Assert.Equal(HttpStatusCode.NotFound, (await PostAsync(admin, "api/links/999999/change-quantity", new { minQuantity = 1, maxQuantity = 1 }, context)).Status);
        // Saved into the master, out of the checkout the link's parent can't be reordered.
        (await pdm.PostAsJsonAsync("api/v4/CheckOut/save-changes-2", new { checkOutName = checkout })).EnsureSuccessStatusCode();
        // The context sent here has no checkoutId and names the other technology, and after saving
        // the change-order request is refused with 403. The body is null, so it is sent as JSON
        // null.
        Assert.Equal(HttpStatusCode.Forbidden, (await PostAsync(admin, $"api/links/{link}/change-order", null, $"{{\"objectId\":{other},\"typeId\":1}}")).Status);
    }

    #endregion

    #region LinksEntriesController

    /// <summary>
    /// Works on the entries of one link: their attributes, the refusals, and deleting them down to
    /// the last one.
    /// </summary>
    [Fact]
    public async Task LinkEntriesAttributesChangeAndTheLinkGoesWithItsLastEntry()
    {
        // Only the admin client, the PDM client, the context and the technology are used.
        var (admin, pdm, _, context, technology, _, _) = await TechnologyInCheckoutAsync("ТВ");
        var link = await CreateChildAsync(admin, context, technology, "ТВ-О1");
        // Two entries, so deleting one leaves the link in place.
        var ids = await CreateEntriesAsync(pdm, link, 2);

        // get-all takes no body; a null body goes out as JSON null.
        var (status, attributes) = await PostAsync(admin, $"api/links/{link}/entries/{ids[0]}/attributes/get-all", null, context);
        // The entry's attributes are read.
        Assert.Equal(HttpStatusCode.OK, status);
        // An entry has the same two attributes as a link, in the same order.
        Assert.Equal(["Порядок", "Признак сборки"], attributes.EnumerateArray().Select(item => item.GetProperty("name").GetString()));
        // The update answers 204 with no body.
        Assert.Equal(HttpStatusCode.NoContent, (await PostAsync(admin, $"api/links/{link}/entries/{ids[0]}/attributes/update-by-name", new { name = "Порядок", value = "{\"value\":5}" }, context)).Status);
        (_, attributes) = await PostAsync(admin, $"api/links/{link}/entries/{ids[0]}/attributes/get-all", null, context);
        // Index 0 is Порядок, going by the order just checked, so the 5 written above is read
        // there.
        Assert.Equal(5, attributes[0].GetProperty("value").GetProperty("value").GetInt32());

        // An unknown link answers 404 even with an entry id given.
        Assert.Equal(HttpStatusCode.NotFound, (await PostAsync(admin, "api/links/999999/entries/1/attributes/get-all", null, context)).Status);
        // An unknown entry of a known link answers 404.
        Assert.Equal(HttpStatusCode.NotFound, (await PostAsync(admin, $"api/links/{link}/entries/999999/attributes/get-all", null, context)).Status);
        // An unknown attribute name answers 404.
        Assert.Equal(HttpStatusCode.NotFound, (await PostAsync(admin, $"api/links/{link}/entries/{ids[0]}/attributes/update-by-name", new { name = "Масса", value = "{}" }, context)).Status);
        // A value that is not valid JSON answers 422.
        Assert.Equal(HttpStatusCode.UnprocessableEntity, (await PostAsync(admin, $"api/links/{link}/entries/{ids[0]}/attributes/update-by-name", new { name = "Порядок", value = "not json" }, context)).Status);
        // A list holding one unknown id is refused as a whole; ids[0] is then deleted successfully
        // below, so the refused call must leave it in place.
        Assert.Equal(HttpStatusCode.NotFound, (await PostAsync(admin, $"api/links/{link}/entries/delete-by-ids", new[] { ids[0], 999999 }, context)).Status);
        // An empty id list answers 404 as well.
        Assert.Equal(HttpStatusCode.NotFound, (await PostAsync(admin, $"api/links/{link}/entries/delete-by-ids", Array.Empty<int>(), context)).Status);

        // The link stays with one entry left and goes with the last.
        Assert.Equal(HttpStatusCode.NoContent, (await PostAsync(admin, $"api/links/{link}/entries/delete-by-ids", new[] { ids[0] }, context)).Status);
        // With ids[1] still there, the link is still found.
        Assert.Equal(HttpStatusCode.OK, (await PostAsync(admin, "api/links/get-by-id", link, context)).Status);
        Assert.Equal(HttpStatusCode.NoContent, (await PostAsync(admin, $"api/links/{link}/entries/delete-by-ids", new[] { ids[1] }, context)).Status);
        // Deleting the last entry takes the link with it.
        Assert.Equal(HttpStatusCode.NotFound, (await PostAsync(admin, "api/links/get-by-id", link, context)).Status);
    }

    #endregion

    #region ObjectsTreeController

    /// <summary>
    /// Reads the client's objects tree: one item by link or by object, a parent's child items, and
    /// the whole tree under a presentation model.
    /// </summary>
    [Fact]
    public async Task TreeShowsTheChildrenCreated()
    {
        // Only the admin client, the context and the technology are used.
        var (admin, _, _, context, technology, _, _) = await TechnologyInCheckoutAsync("ТД2");
        // The one child the tree is expected to show.
        var link = await CreateChildAsync(admin, context, technology, "ТД2-О1");

        // An item is asked for by linkId with the class's column specs.
        var (status, item) = await PostAsync(admin, "api/client/objectsTree/get-item", new { linkId = link, columns = Columns }, context);
        // The item is found.
        Assert.Equal(HttpStatusCode.OK, status);
        // The child's name, its position 5, and an empty quantity, since a technology-to-operation
        // link has no quantity.
        Assert.Equal(["ТД2-О1", "5", ""], item.GetProperty("columns").EnumerateArray().Select(column => column.GetString()));
        // The item's order matches the position column.
        Assert.Equal(5, item.GetProperty("order").GetInt32());
        (_, item) = await PostAsync(admin, "api/client/objectsTree/get-item", new { objectId = technology, columns = Columns }, context);
        // Asked for by objectId instead, the item is the technology itself.
        Assert.Equal("ТД2", item.GetProperty("columns")[0].GetString());

        var (_, items) = await PostAsync(admin, "api/client/objectsTree/get-child-items", new { parentObjectId = technology, columns = Columns }, context);
        // get-child-items gives each child together with its link; the single item's link is the
        // one just created.
        Assert.Equal(link, Assert.Single(items.EnumerateArray()).GetProperty("link").GetProperty("id").GetInt32());

        // The whole tree, cut by the presentation model of the profile.
        var (_, tree) = await PostAsync(admin, "api/client/objectsTree/get-tree", new { columns = Columns, presentationModelName = "Default" }, context);
        // The tree is rooted at the object named in the context header, here the technology.
        Assert.Equal(technology, tree.GetProperty("sourceObject").GetProperty("id").GetInt32());
        // The technology has exactly one child in the tree.
        var child = Assert.Single(tree.GetProperty("items").EnumerateArray());
        // That child is the operation created above.
        Assert.Equal("ТД2-О1", child.GetProperty("sourceObject").GetProperty("name").GetString());
        // The child carries the filter "1[2]", the same form that the children create endpoint
        // accepts.
        Assert.Equal("1[2]", child.GetProperty("filter").GetString());

        // An empty column list is refused with 400.
        Assert.Equal(HttpStatusCode.BadRequest, (await PostAsync(admin, "api/client/objectsTree/get-item", new { linkId = link, columns = Array.Empty<string>() }, context)).Status);
        // An unknown link answers 404.
        Assert.Equal(HttpStatusCode.NotFound, (await PostAsync(admin, "api/client/objectsTree/get-item", new { linkId = 999999, columns = Columns }, context)).Status);
        // An unknown parent answers 404.
        Assert.Equal(HttpStatusCode.NotFound, (await PostAsync(admin, "api/client/objectsTree/get-child-items", new { parentObjectId = 999999, columns = Columns }, context)).Status);
        // An unknown presentation model name answers 404.
        Assert.Equal(HttpStatusCode.NotFound, (await PostAsync(admin, "api/client/objectsTree/get-tree", new { columns = Columns, presentationModelName = "Нет такой" }, context)).Status);
        // A context naming an unknown object and no checkout answers 404.
        Assert.Equal(HttpStatusCode.NotFound, (await PostAsync(admin, "api/client/objectsTree/get-tree", new { columns = Columns }, "{\"objectId\":999999,\"typeId\":1}")).Status);
    }

    #endregion

    #region DynamicStructureController

    /// <summary>
    /// Lists the dynamic rules and their parameters, then asks for one object's dynamic status
    /// under each rule and without one.
    /// </summary>
    [Fact]
    public async Task DynamicStructureGivesTheRulesAndTheObjectsStatus()
    {
        // Only the admin client, the context and the technology are used.
        var (admin, _, _, context, technology, _, _) = await TechnologyInCheckoutAsync("ТР");
        var link = await CreateChildAsync(admin, context, technology, "ТР-О1");
        // The operation's object id, expected later in versionIds.
        var child = (await PostAsync(admin, "api/links/get-by-id", link, context)).Body.GetProperty("objectId2").GetInt32();

        // The rules are listed with no context header at all.
        var (_, rules) = await PostAsync(admin, "api/dynamic-structure/rules/get-all", null);
        // Two rules, in this order; the ids 1 and 2 used with DynamicContext go with them.
        Assert.Equal(["Утверждённые версии", "По наименованию"], rules.GetProperty("rules").EnumerateArray().Select(item => item.GetProperty("name").GetString()));
        // Rule 1's parameters, read with no context.
        var (_, parameters) = await PostAsync(admin, "api/dynamic-structure/rules/1/get-all-parameters", null);
        // It has exactly one parameter, with this default value.
        Assert.Equal("Утверждено", Assert.Single(parameters.EnumerateArray()).GetProperty("defaultValue").GetString());

        // The object is looked up by type name and key attribute rather than by id.
        var request = new { typeName = "Операция", keyAttributeName = "ТР-О1" };
        // Under rule 2 the status is read for that object.
        var (_, status) = await PostAsync(admin, "api/dynamic-structure/objects/get-object-dynamic-status", request, DynamicContext(context, 2));
        // The operation just created satisfies rule 2.
        Assert.True(status.GetProperty("satisfiesDynamicRule").GetBoolean());
        // Its versionIds are exactly the operation's own id.
        Assert.Equal([child], status.GetProperty("versionIds").EnumerateArray().Select(id => id.GetInt32()));
        (_, status) = await PostAsync(admin, "api/dynamic-structure/objects/get-object-dynamic-status", request, DynamicContext(context, 1));
        // The same object does not satisfy rule 1.
        Assert.False(status.GetProperty("satisfiesDynamicRule").GetBoolean());
        // Without dynamic mode, an empty status.
        (_, status) = await PostAsync(admin, "api/dynamic-structure/objects/get-object-dynamic-status", request, context);
        Assert.Empty(status.GetProperty("versionIds").EnumerateArray());
    }

    #endregion

    #region Helpers

    /// <summary>
    /// The shipped model restored and imported (its numerator numbers the technology's operations
    /// on the position attribute from 5 by 5), the presentation models restored; a technology, a
    /// second one and a material; a checkout of the technology taken in the stand-in. Gives the
    /// admin's client, a PDM client in a session connected to the checkout and the context.
    /// </summary>
    private async Task<Setup> TechnologyInCheckoutAsync(string name)
    {
        // Logs in with the default admin credentials of the fixture.
        var admin = await server.LoginAsync();
        // The three actions run in this order on every call, each awaited to its end, and each
        // must finish in state "2". A failed restore or import therefore stops the test here
        // instead of at a later request.
        foreach (var action in new[] { ServerFixture.RestoreModelAction, ServerFixture.ImportModelAction, ServerFixture.RestoreSettingsAction })
            Assert.Equal("2", (await ServerFixture.RunActionAsync(admin, action)).GetProperty("state").ToString());

        // The objects are created without a context header, as no checkout exists yet.
        var technology = (await PostAsync(admin, "api/objects/create", new { typeId = 1, name })).Body.GetProperty("id").GetInt32();
        // The second technology takes the name plus "-2", so each test's names stay distinct.
        var other = (await PostAsync(admin, "api/objects/create", new { typeId = 1, name = name + "-2" })).Body.GetProperty("id").GetInt32();
        // The material takes the name plus "-М".
        var material = (await PostAsync(admin, "api/objects/create", new { typeId = 4, name = name + "-М" })).Body.GetProperty("id").GetInt32();

        // The PDM client carries the admin's bearer token and the database header.
        var pdm = server.PdmClient(admin);
        // Takes version 1 of the technology found by its name. The answer is read as a JSON string
        // and used as the checkout name, and it goes unquoted into the context below.
        var checkout = await pdm.GetFromJsonAsync<string>($"api/v4/CheckOut/check-out?typeName=Технология&productName={Uri.EscapeDataString(name)}&versionNumber=1");
        // A cloned session, read as a JSON string.
        var session = await (await pdm.PostAsync("api/v4/Auth/clone-session", null)).Content.ReadFromJsonAsync<string>();
        // The session header is added before connecting, so the connect call and every later call
        // of this client (entries, saving) run in that session.
        pdm.DefaultRequestHeaders.Add("web-loodsman-session", session);
        // Connecting must answer 0.
        Assert.Equal(0, await pdm.GetFromJsonAsync<int>($"api/v4/CheckOut/connect-to-check-out?checkOutName={checkout}"));
        // For example, checkout 12 and technology 7 give
        // {"checkoutId":12,"objectId":7,"typeId":1}.
        return new Setup(admin, pdm, checkout!, $"{{\"checkoutId\":{checkout},\"objectId\":{technology},\"typeId\":1}}", technology, other, material);
    }

    /// <summary>
    /// What TechnologyInCheckoutAsync hands back, deconstructed by the tests in this order.
    /// </summary>
    private sealed record Setup(HttpClient Admin, HttpClient Pdm, string Checkout, string Context, int Technology, int Other, int Material);

    /// <summary>Entries of a link, as the design side makes them: in the PDM server, in the checkout.</summary>
    private static async Task<List<int>> CreateEntriesAsync(HttpClient pdm, int link, int count)
    {
        // Enumerable.Repeat sends count identical items, each with quantity 1 to 1, for the same
        // link.
        var answer = await pdm.PostAsJsonAsync("api/v4/EditObject/links-entries", Enumerable.Repeat(new { linkId = link, minQuantity = 1, maxQuantity = 1 }, count));
        // Any failure status throws, so a caller never gets a partial list.
        answer.EnsureSuccessStatusCode();
        // Ids are taken in the order of the answer; a count of 2 gives two ids.
        return (await answer.Content.ReadFromJsonAsync<JsonElement>()).EnumerateArray().Select(item => item.GetProperty("linkEntryId").GetInt32()).ToList();
    }

    /// <summary>
    /// Drops the context's closing brace and appends dynamicMode along with the braces it needs.
    /// For example, {"checkoutId":12,"objectId":7,"typeId":1} with rule 2 becomes
    /// {"checkoutId":12,"objectId":7,"typeId":1,"dynamicMode":{"ruleId":2,"parameters":[]}}.
    /// </summary>
    private static string DynamicContext(string context, int ruleId) => context.TrimEnd('}') + $",\"dynamicMode\":{{\"ruleId\":{ruleId},\"parameters\":[]}}}}";

    /// <summary>
    /// Creates an operation (type 2) under the parent through link type 1 and returns the new
    /// link's id, failing the test unless the answer is 200 and names that parent.
    /// </summary>
    private static async Task<int> CreateChildAsync(HttpClient admin, string context, int parent, string name)
    {
        // No filter is sent here.
        var (status, link) = await PostAsync(admin, $"api/objects/{parent}/children/create", new { typeId = 2, name, linkTypeId = 1 }, context);
        // The creation must answer 200.
        Assert.Equal(HttpStatusCode.OK, status);
        // The answer's parent must be the parent that was asked for.
        Assert.Equal(parent, link.GetProperty("objectId1").GetInt32());
        // The new link's id is what callers keep.
        return link.GetProperty("id").GetInt32();
    }

    /// <summary>
    /// Fails the test unless get-all answers 200, so callers always get a JSON array to enumerate.
    /// </summary>
    private static async Task<JsonElement> GetAllAsync(HttpClient admin, string context, int parent)
    {
        // An empty filter is sent with the request.
        var (status, children) = await PostAsync(admin, $"api/objects/{parent}/children/get-all", new { filter = "" }, context);
        Assert.Equal(HttpStatusCode.OK, status);
        return children;
    }

    /// <summary>The children of get-all in their order: name and position (0 for none).</summary>
    private static async Task<List<(string Name, int Order)>> ChildrenAsync(HttpClient admin, string context, int parent) =>
        (await GetAllAsync(admin, context, parent)).EnumerateArray()
            .Select(item => (item.GetProperty("sourceObject").GetProperty("name").GetString()!, item.GetProperty("order").ValueKind == JsonValueKind.Null ? 0 : item.GetProperty("order").GetInt32()))
            .ToList();

    /// <summary>
    /// POSTs the body as JSON, adding the context header only when one is given, and returns the
    /// status along with the body.
    /// </summary>
    private static async Task<(HttpStatusCode Status, JsonElement Body)> PostAsync(HttpClient client, string url, object? body, string? context = null)
    {
        // JsonContent.Create sends null as JSON null, an int as a bare number, and a string as a
        // quoted JSON string.
        using var request = new HttpRequestMessage(HttpMethod.Post, url) { Content = JsonContent.Create(body) };
        // Only calls given a context carry the header; the others are sent without one.
        if (context is not null)
            request.Headers.Add("tech-data-context", context);
        // The answer is disposed once its text has been read.
        using var answer = await client.SendAsync(request);
        // The answer's body is read as text.
        var text = await answer.Content.ReadAsStringAsync();
        // Only text that starts with { or [ is parsed. An empty 204 body or any other text gives a
        // default JsonElement (Undefined), so callers read Body only where the status promises
        // JSON. Clone keeps the element usable apart from its document.
        return (answer.StatusCode, text.Length > 0 && text[0] is '{' or '[' ? JsonDocument.Parse(text).RootElement.Clone() : default);
    }

    #endregion
}
