using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Logging.Abstractions;
using Welletec.Vertical.Core;
using Welletec.Vertical.Core.DataModels;
using Welletec.Vertical.Core.Implementations;
using Welletec.Vertical.Core.Scripting;
using Welletec.Vertical.Loodsman;
using Welletec.Vertical.Tests.WebServer;
using Welletec.Vertical.Web;
using Welletec.Vertical.Web.Administration;
using Welletec.Vertical.Web.Administration.Actions;
using AdministrationResources = Welletec.Vertical.Web.Administration.Resources;

namespace Welletec.Vertical.Tests.WebAdministration;

/// <summary>
/// The RestoreFiles shipped with the admin actions, read from the test output (where the build of
/// Welletec.Vertical.Web.Administration puts them, as it does beside the web server).
/// </summary>
public class RestoreFilesTests
{
    /// <summary>CsScriptBuilder needs WELLETEC_INSTALL_PATH before VerticalEnvironment is first used.</summary>
    [ModuleInitializer]
    internal static void DefaultInstallPath()
    {
        if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("WELLETEC_INSTALL_PATH")))
            Environment.SetEnvironmentVariable("WELLETEC_INSTALL_PATH", AppContext.BaseDirectory);
    }

    internal static string Read(string path) => File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "RestoreFiles", path));

    [Fact]
    public void ModelBuildsLoadsAndNamesWhatTheConstantFieldsExpect()
    {
        var dto = JsonSerializer.Deserialize<TechModelDto>(Read("Model/Model.json"))!;
        // As RestoreModelAction does: the JSON carries no scripts assembly, so it is built first.
        var build = CsScriptBuilder.Build(dto);
        Assert.Empty(build.Errors);
        dto.Assembly = build.Assembly!;
        var model = TechModelFactory.Load(dto);

        var holder = new ConstantsHolder();
        model.Constants.FillConstantFieldsValues(holder);
        // Technologies are of a type derived from the common technology type.
        var technology = Assert.Single(model.ObjectsTypes, item => item.IsDerivedFrom(model.ObjectsTypes.GetByName(holder.Technology)));
        var operation = model.ObjectsTypes.GetByName(holder.Operation);
        var position = model.AttributesTypes.GetByName(holder.Position);
        Assert.NotNull(operation);
        Assert.Equal(ComplexValues.ComplexValueType.Integer, position.ValueType);
        // The technology holds its operations through the named link type, which carries the order.
        var typesLink = Assert.Single(model.ObjectsTypesLinks.Find(technology, operation, model.LinksTypes.GetByName(holder.OperationsLink)));
        Assert.NotNull(typesLink.Attributes.GetByType(position));
        Assert.NotNull(technology.Attributes.SingleOrDefault(item => item.AttributeType.Name == technology.KeyAttributeName));
    }

    private class ConstantsHolder
    {
        [TechConstant] private readonly string _COMMON_TECHNOLOGY_TYPE = string.Empty;
        [TechConstant] private readonly string _COMMON_OPERATION_TYPE = string.Empty;
        [TechConstant] private readonly string _COMMON_TECHNOLOGY_OPER_LINK_TYPE = string.Empty;
        [TechConstant] private readonly string _POSITION_CONTROL_LINK_ATTR = string.Empty;

        public string Technology => _COMMON_TECHNOLOGY_TYPE;
        public string Operation => _COMMON_OPERATION_TYPE;
        public string OperationsLink => _COMMON_TECHNOLOGY_OPER_LINK_TYPE;
        public string Position => _POSITION_CONTROL_LINK_ATTR;
    }

    [Fact]
    public void SettingsHoldThePresentationModelsAndTreeConfigurationsOfTheirOwnFiles()
    {
        var settings = JsonNode.Parse(Read("Settings/Settings.json"))!;
        var models = settings["presentationModels"].Deserialize<List<PresentationModelDto>>()!;
        var configurations = settings["treeConfigurations"].Deserialize<List<TreeConfigurationDto>>()!;

        // The three files agree, as the three restore actions write the same profile nodes.
        Assert.Equal(JsonSerializer.Serialize(JsonSerializer.Deserialize<List<PresentationModelDto>>(Read("TreeModels/PresentationModels.json"))), JsonSerializer.Serialize(models));
        Assert.Equal(JsonSerializer.Serialize(JsonSerializer.Deserialize<List<TreeConfigurationDto>>(Read("TreeConfigurations/TreeConfigurations.json"))), JsonSerializer.Serialize(configurations));
        Assert.NotNull(settings["componentsDefinitions"]);

        // The report builder's tree and a visible default are there; filters point into the model.
        Assert.Contains(models, item => item.Name == "ReportBuilderTree");
        Assert.Contains(models, item => item.IsVisible);
        var model = JsonSerializer.Deserialize<TechModelDto>(Read("Model/Model.json"))!;
        foreach (var item in models.SelectMany(item => item.Items).SelectMany(Flatten))
        {
            var filter = TechObjectsTreeModelItemFilter.Parse(item.Filter);
            Assert.NotEqual(TechObjectsTreeModelItemFilterType.None, filter.Type);
            Assert.All(filter.TypesIds, id => Assert.Contains(model.Types, type => type.Id == id));
            if (filter.LinkId is { } linkId)
                Assert.Contains(model.Links, link => link.Id == linkId);
        }

        // Columns are the client's own objects: they come back as they were written.
        var column = configurations.Single().Columns.First();
        Assert.Equal("0:KeyAttribute", column.Properties["name"].GetString());
        Assert.Contains("\"name\":\"0:KeyAttribute\"", JsonSerializer.Serialize(column));
    }

    private static IEnumerable<TechObjectsTreeModelItemDto> Flatten(TechObjectsTreeModelItemDto item) => item.Items.SelectMany(Flatten).Prepend(item);
}

/// <summary>
/// ActionsManager runs one admin action at a time. The action under test waits on a common server
/// that accepts connections and never answers, so it stays in progress until stopped.
/// </summary>
public class ActionsManagerTests
{
    private static readonly Guid RestoreSettingsId = Guid.Parse("D0F1C2A9-6E54-4F39-A9E1-274A98472D4D");
    private static readonly Guid RestoreTreeConfigurationsId = Guid.Parse("7f3c1c4e-8b7c-4a1e-9d57-2e32c8f0ac91");
    private static readonly Guid ImportModelId = Guid.Parse(ServerFixture.ImportModelAction);

    [Fact]
    public async Task RunsOneActionAtATime()
    {
        using var silentServer = new TcpListener(IPAddress.Loopback, 0);
        silentServer.Start();
        var connections = new List<TcpClient>();
        _ = Task.Run(async () => { while (true) connections.Add(await silentServer.AcceptTcpClientAsync()); });
        // The context normally comes from a token exchange at the common server; here it holds a token as is.
        var context = (ActionExecutionContext)typeof(ActionExecutionContext)
            .GetConstructor(BindingFlags.NonPublic | BindingFlags.Instance, [typeof(string), typeof(string)])!
            .Invoke(["token", $"http://127.0.0.1:{((IPEndPoint)silentServer.LocalEndpoint).Port}"]);
        var manager = new ActionsManager(NullLogger<ActionsManager>.Instance, new MemoryCache(new MemoryCacheOptions()));
        Assert.Equal(5, manager.GetActions().Select(item => item.Id).Distinct().Count());
        Assert.Null(manager.GetState());

        var first = await StartAndWaitInProgress(manager, context, RestoreSettingsId);
        var refused = await Assert.ThrowsAsync<InvalidOperationException>(() => manager.Start(context, RestoreTreeConfigurationsId));
        Assert.Equal(AdministrationResources.ItIsNotAllowedToRunMoreThanOneAdministrationProcess, refused.Message);
        var unknown = await Assert.ThrowsAsync<InvalidOperationException>(() => manager.Start(context, Guid.NewGuid()));
        Assert.Equal(AdministrationResources.UnknownAdministrationActionType, unknown.Message);

        // Stopping the running action ends its run (Start logs the failure and returns) and frees the slot.
        manager.Stop(RestoreSettingsId);
        await first.WaitAsync(TimeSpan.FromSeconds(30));
        Assert.Null(manager.GetState());
        Assert.Equal(TechProcessState.Faulted, manager.GetState(RestoreSettingsId)!.State);

        var second = await StartAndWaitInProgress(manager, context, RestoreTreeConfigurationsId);
        manager.Stop(RestoreTreeConfigurationsId);
        await second.WaitAsync(TimeSpan.FromSeconds(30));

        // A stopped import ends stopped, not failed.
        var import = await StartAndWaitInProgress(manager, context, ImportModelId);
        manager.Stop(ImportModelId);
        await import.WaitAsync(TimeSpan.FromSeconds(30));
        Assert.Equal(TechProcessState.Stopped, manager.GetState(ImportModelId)!.State);
        silentServer.Stop();
        connections.ForEach(item => item.Dispose());
    }

    private static async Task<Task> StartAndWaitInProgress(ActionsManager manager, ActionExecutionContext context, Guid actionId)
    {
        var run = manager.Start(context, actionId);
        for (var i = 0; i < 300 && manager.GetState()?.Id != actionId; i++)
            await Task.Delay(50);
        Assert.Equal(TechProcessState.InProgress, manager.GetState()?.State);
        Assert.Equal(actionId, manager.GetState()!.Id);
        return run;
    }
}

/// <summary>
/// The import, through the entry the configurator calls, against the stand-in's document-management
/// server with one of its routes failing.
/// </summary>
public class ImportModelActionTests(ServerFixture server) : IClassFixture<ServerFixture>
{
    /// <summary>Answers 500 to the requests whose path ends with the route and passes the others on.</summary>
    private sealed class FailingRoute(string route) : DelegatingHandler(new HttpClientHandler())
    {
        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken) =>
            request.RequestUri!.AbsolutePath.EndsWith(route) ? Task.FromResult(new HttpResponseMessage(HttpStatusCode.InternalServerError)) : base.SendAsync(request, cancellationToken);
    }

    [Fact]
    public async Task AFailedUnitsRequestFailsTheImport()
    {
        var admin = await server.LoginAsync();
        var stored = JsonSerializer.Deserialize<TechModelDto>(RestoreFilesTests.Read("Model/Model.json"))!;
        stored.Assembly = CsScriptBuilder.Build(stored).Assembly!;
        Task<TechModelDto> Import(string route) => new ImportModelAction(new LoodsmanClient(server.PdmClient(admin, new FailingRoute(route)))).ImportModelAsync(stored, CancellationToken.None);

        Assert.NotEmpty((await Import("no-such-route")).Types);
        // The units of the attribute types, and the overridden units of a type's and of a type link's attributes.
        foreach (var route in new[] { "get-attr-entitys", "override-type-attribute-measurement", "override-type-type-link-attr-measurement" })
            Assert.IsType<LoodsmanClientException>((await Record.ExceptionAsync(() => Import(route)))?.GetBaseException());
    }
}
