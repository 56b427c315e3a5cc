using System.Collections.Concurrent;
using System.Net;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json.Nodes;
using Welletec.Vertical.Core;
using Welletec.Vertical.Core.DataModels;
using Welletec.Vertical.Core.Implementations;
using Welletec.Vertical.Core.Loodsman;
using Welletec.Vertical.Core.Scripting;
using Welletec.Vertical.Loodsman;

namespace Welletec.Vertical.Tests.CoreLoodsman;

/// <summary>
/// Rules of the repository that are decided on this side of the document-management server: how
/// tree filters sort links and how link directions become the server's queries. The server is a
/// handler that records the requests and answers empty lists.
/// </summary>
public class TechDataRepositoryTests
{
    [ModuleInitializer]
    internal static void DefaultInstallPath()
    {
        if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("WELLETEC_INSTALL_PATH")))
            Environment.SetEnvironmentVariable("WELLETEC_INSTALL_PATH", AppContext.BaseDirectory);
    }

    private sealed class RecordingHandler : HttpMessageHandler
    {
        public ConcurrentQueue<(string PathAndQuery, string? Body)> Requests { get; } = new();

        /// <summary>Answers by the start of the path; everything else gets an empty list.</summary>
        public Dictionary<string, string> Answers { get; } = new();

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            var path = request.RequestUri!.PathAndQuery;
            Requests.Enqueue((path, request.Content is null ? null : await request.Content.ReadAsStringAsync(cancellationToken)));
            var answer = Answers.FirstOrDefault(item => path.StartsWith(item.Key)).Value ?? "[]";
            return new HttpResponseMessage(HttpStatusCode.OK) { Content = new StringContent(answer, Encoding.UTF8, "application/json") };
        }
    }

    /// <summary>
    /// Types 1 Технология, 2 Операция, 3 Переход (derived from Операция) and 4 Инструмент; links 20
    /// Состоит из (1 → 2, 1 → 3) and 21 Использует (1 → 4). Model ids differ from the server ids
    /// (100 + id).
    /// </summary>
    private static readonly Lazy<TechModelDto> _Model = new(() =>
    {
        var model = new TechModelDto();
        foreach (var (id, name, baseId) in new[] { (1, "Технология", 0), (2, "Операция", 0), (3, "Переход", 2), (4, "Инструмент", 0) })
            model.Types.Add(new TechObjectTypeDto { Id = id, ExternalId = 100 + id, Name = name, BaseId = baseId, KeyAttributeName = "Обозначение" });
        model.Links.Add(new TechLinkTypeDto { Id = 20, ExternalId = 120, Name = "Состоит из" });
        model.Links.Add(new TechLinkTypeDto { Id = 21, ExternalId = 121, Name = "Использует" });
        foreach (var (id, child, link) in new[] { (5, 2, 20), (6, 3, 20), (7, 4, 21) })
            model.TypesLinks.Add(new TechObjectsTypesLinkDto { Id = id, ObjectTypeId1 = 1, ObjectTypeId2 = child, LinkTypeId = link, Direction = TechObjectsTypesLinkDirection.Direct });
        model.Assembly = CsScriptBuilder.Build(model).Assembly!;
        return model;
    });

    private static TechDataRepository Open(RecordingHandler handler)
    {
        var client = new LoodsmanClient(new HttpClient(handler) { BaseAddress = new Uri("http://pdm.test/") });
        return (TechDataRepository)TechDataRepositoryFactory.Open(client, null!, TechModelFactory.Load(_Model.Value), new TechDataContextDto(), new TechUserInfoDto());
    }

    private static TechObjectsLink Link(TechDataRepository repository, int id, int childTypeId)
    {
        var parent = new TechObject(new TechObjectDto { Id = 1000, TypeId = 1, Name = "ТП" }, null, repository);
        var child = new TechObject(new TechObjectDto { Id = 2000 + id, TypeId = childTypeId, Name = $"Объект {id}" }, id, repository);
        var typesLink = repository.Model.ObjectsTypesLinks.Find(1, childTypeId).Single();
        return new TechObjectsLink(id, parent, child, typesLink, false, null, repository);
    }

    [Fact]
    public void TreeFiltersGroupAndSortLinks()
    {
        var repository = Open(new RecordingHandler());
        var operation1 = Link(repository, 1, 2);
        var operation2 = Link(repository, 2, 2);
        var operation3 = Link(repository, 3, 2);
        var step = Link(repository, 4, 3);
        var tool1 = Link(repository, 5, 4);
        var tool2 = Link(repository, 6, 4);
        var links = new List<ITechObjectsLink> { operation1, operation2, tool1, operation3, step, tool2 };
        var order = new Dictionary<int, int?> { [1] = 3, [3] = 1, [4] = 1, [5] = 2, [6] = 1 };

        // "21[4]" takes links of type 21 to type 4 or a type derived from it, "[2]" links to type 2
        // itself: groups follow the filters, positions above zero sort each group, the rest go
        // last, and links no filter takes are dropped.
        Assert.Equal(new[] { 6, 5, 3, 1, 2 }, repository.BatchOperations.SortLinks(links, "21[4];[2]", order).Select(item => item.Id));
        Assert.Equal(new[] { 3, 4, 1, 2 }, repository.BatchOperations.SortLinks(links, "20[2]", order).Select(item => item.Id));
        // Without a filter the links keep one group; a text that is not a filter takes nothing.
        Assert.Equal(new[] { 3, 4, 6, 5, 1, 2 }, repository.BatchOperations.SortLinks(links, null, order).Select(item => item.Id));
        Assert.Empty(repository.BatchOperations.SortLinks(links, "Операция", order));

        // A link is reported once, under the first filter that takes it.
        var filtered = repository.BatchOperations.FilterLinks(links, new[] { "[2]", "[2,4]" });
        Assert.Equal(new[] { "[2]", "[2]", "[2]", "[2,4]", "[2,4]" }, filtered.Select(item => item.Item2));
        Assert.Equal(new[] { 1, 2, 3, 5, 6 }, filtered.Select(item => item.Item1.Id));
    }

    [Fact]
    public async Task DirectionsBecomeTheServersInverseFlag()
    {
        var handler = new RecordingHandler();
        var repository = Open(handler);
        var technology = new TechObject(new TechObjectDto { Id = 1000, TypeId = 1, Name = "ТП" }, null, repository);

        // The names the code uses for one direction share its value; any other value asks nothing.
        foreach (var (direction, inverse) in new[]
        {
            (TechObjectsTypesLinkDirection.Down, "False"), (TechObjectsTypesLinkDirection.Child, "False"),
            (TechObjectsTypesLinkDirection.Up, "True"), (TechObjectsTypesLinkDirection.HierarchyUp, "True"),
            (TechObjectsTypesLinkDirection.Twoway, "False,True"), ((TechObjectsTypesLinkDirection)5, ""),
        })
        {
            handler.Requests.Clear();
            Assert.False(await repository.ObjectsStaticLinks.Any(technology, "Состоит из", direction, CancellationToken.None));

            // Static links: one query a direction, "inverse" is the server's flag for links to
            // parents.
            var flags = handler.Requests.Select(item => item.PathAndQuery)
                .Where(path => path.StartsWith("/api/v4/ObjectInfo/get-linked-objects-2?versionId=1000&"))
                .Select(path => path.Split("inverse=")[1].Split('&')[0]).Order();
            Assert.Equal(inverse, string.Join(",", flags));
        }
    }

    [Fact]
    public async Task DynamicLinksAskForTheLinkTypesOfTheDirection()
    {
        var handler = new RecordingHandler();
        // The server's links of type 101: "Состоит из" down, "Входит в" up, "Связан с" both ways.
        handler.Answers["/api/v4/MetaDataCustom/types/101/links"] =
            "[{\"name\":\"Состоит из\",\"direction\":1},{\"name\":\"Входит в\",\"direction\":-1},{\"name\":\"Связан с\",\"direction\":0}]";
        var repository = Open(handler);
        var technology = new TechObject(new TechObjectDto { Id = 1000, TypeId = 1, Name = "ТП" }, null, repository);

        async Task<(string Down, string Up)> Ask(TechObjectsTypesLinkDirection direction, IEnumerable<string>? names)
        {
            handler.Requests.Clear();
            Assert.Empty(await repository.ObjectsDynamicLinks.GetDynamicLinks(technology, names!, null!, direction, CancellationToken.None));
            var body = JsonNode.Parse(handler.Requests.Single(item => item.PathAndQuery.EndsWith("/get-dynamic-linked-objects")).Body!)!;
            Assert.Equal(1000, (int)body["versionId"]!);
            return ((string)body["verticalDownLinkTypes"]!, (string)body["verticalUpLinkTypes"]!);
        }

        // Names are joined by \u0001; a link type of direction 0 goes both ways.
        Assert.Equal(("Состоит из\u0001Связан с", ""), await Ask(TechObjectsTypesLinkDirection.Down, null));
        Assert.Equal(("", "Входит в\u0001Связан с"), await Ask(TechObjectsTypesLinkDirection.Up, null));
        Assert.Equal(("Связан с", "Связан с"), await Ask(TechObjectsTypesLinkDirection.Both, new[] { "Связан с" }));
    }

    [Fact]
    public async Task CustomDataIsOneDictionaryPerTypeAndNameAndKeepsOtherEntries()
    {
        var kept = Guid.NewGuid();
        var written = Guid.NewGuid();
        var stored = Convert.ToBase64String(Encoding.UTF8.GetBytes($"{{\"{kept}\":\"AQI=\"}}"));
        var handler = new RecordingHandler();
        handler.Answers["/api/v4/ObjectInfo/get-prop-objects-2"] = "[{\"idVersion\":1000,\"idType\":101,\"product\":\"ТП\"}]";
        handler.Answers["/api/v4/ObjectInfo/get-spec-info-for-main-by-type-id-and-key-attr"] = $"[{{\"typeId\":101,\"keyAttribute\":\"ТП\",\"specInfo\":\"{stored}\"}}]";
        var repository = Open(handler);
        var technology = new TechObject(new TechObjectDto { Id = 1000, TypeId = 1, Name = "ТП" }, null, repository);

        // Read by the object id: its server type id and name select the record.
        Assert.Equal(new byte[] { 1, 2 }, (await repository.CustomDataManager.GetObjectVersionCustomDataDictionary(1000, CancellationToken.None))[kept]);

        await repository.CustomDataManager.SetObjectVersionCustomData(technology, written, [7], CancellationToken.None);

        // Written back whole for the type's server id and the object's name: Base64 of the UTF-8
        // JSON dictionary whose values are Base64.
        var body = JsonNode.Parse(handler.Requests.Single(item => item.PathAndQuery.EndsWith("/set-main-spec-info-by-type-id-and-key-attr")).Body!)!;
        Assert.Equal((101, "ТП", "Вертикаль"), ((int)body["typeId"]!, (string)body["keyAttr"]!, (string)body["consumer"]!));
        var dictionary = JsonNode.Parse(Encoding.UTF8.GetString(Convert.FromBase64String((string)body["specInfo"]!)))!.AsObject();
        Assert.Equal(("AQI=", "Bw=="), ((string)dictionary[kept.ToString()]!, (string)dictionary[written.ToString()]!));
    }
}
