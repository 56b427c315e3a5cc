/*
 * Runs the configurator's Main in-process against a local web server started for each test,
 * driving it only through command-line arguments and checking the files it writes and the text it
 * prints. InitializeAsync starts the server, writes a server config naming its address into a
 * temporary folder and points WELLETEC_COD_PATH there. DisposeAsync restores that variable, stops
 * the server and deletes the folder. Run swaps the console writers around each Main call and
 * returns the captured text. As the tests use them, actions 3 and 2 load and save a model, 5 and 4
 * do the same for settings, 7 and 6 for presentation models, 1 imports from a server, and 8
 * migrates constants.
 */
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Welletec.Vertical.Core.DataModels;
using Welletec.Vertical.Web;
using ConfiguratorProgram = Welletec.Applications.Configurator.Program;

namespace Welletec.Vertical.Tests.Configurator;

/// <summary>
/// The configurator's tests set WELLETEC_COD_PATH and redirect the console, both process-wide, so
/// they run alone.
/// </summary>
[CollectionDefinition(nameof(ConfiguratorCollection), DisableParallelization = true)]
public class ConfiguratorCollection
{
}

/// <summary>
/// Each test runs Program.Main against a fresh in-process stand-in server, found through a server
/// config written for it into a folder named by WELLETEC_COD_PATH (the way the configurator finds
/// the web server's config). The seed model and settings are the RestoreFiles shipped with the
/// admin actions, brought in by the configurator's own load actions.
/// </summary>
[Collection(nameof(ConfiguratorCollection))]
public class ConfiguratorTests : IAsyncLifetime
{
    /// <summary>
    /// Created when the test class is constructed, so every test gets its own folder for the server
    /// config and for the files the configurator writes; DisposeAsync removes it with everything
    /// inside.
    /// </summary>
    private readonly string _Folder = Directory.CreateTempSubdirectory("configurator-").FullName;
    /// <summary>
    /// Read before InitializeAsync changes the variable, so DisposeAsync can put back the outer
    /// value; if the variable was unset this is null, and restoring null removes the variable
    /// again.
    /// </summary>
    private readonly string? _CodPath = Environment.GetEnvironmentVariable("WELLETEC_COD_PATH");
    /// <summary>
    /// Assigned in InitializeAsync, which xUnit runs before each test, so no test sees the null.
    /// </summary>
    private WebApplication _StandIn = null!;
    private string _Server = string.Empty;

    /// <summary>CsScriptBuilder needs WELLETEC_INSTALL_PATH before VerticalEnvironment is first used.</summary>
    [ModuleInitializer]
    internal static void DefaultInstallPath()
    {
        // Sets the path only when none is set, so a value given by the environment running the
        // tests takes precedence; the module initializer runs before any test code touches
        // VerticalEnvironment.
        if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("WELLETEC_INSTALL_PATH")))
            Environment.SetEnvironmentVariable("WELLETEC_INSTALL_PATH", AppContext.BaseDirectory);
    }

    public async Task InitializeAsync()
    {
        // Port 0 lets the operating system pick a free port, so the test never depends on a fixed
        // port being available.
        _StandIn = StandInServer.StandIn.Build(["--urls", "http://127.0.0.1:0"]);
        await _StandIn.StartAsync();
        // Urls reports the real bound address only after StartAsync, so this read must stay after
        // the start; with one listen URL given there is exactly one entry.
        _Server = _StandIn.Urls.Single();
        // Both addresses in the config are this server's own, so either one the configurator
        // connects through reaches it.
        File.WriteAllText(Path.Combine(_Folder, "Welletec.Vertical.Web.Server.config"), new JsonObject
        {
            ["identifier"] = "6f1c1d2e-0000-4000-8000-000000000001",
            ["commonServer"] = new JsonObject { ["remoteAddress"] = _Server, ["localAddress"] = _Server },
        }.ToJsonString());
        // Set only after the config file exists, so the configurator never finds the folder
        // without it.
        Environment.SetEnvironmentVariable("WELLETEC_COD_PATH", _Folder);
    }

    public async Task DisposeAsync()
    {
        // Restored first, so a failure while stopping the server still leaves the process
        // environment as it was.
        Environment.SetEnvironmentVariable("WELLETEC_COD_PATH", _CodPath);
        await _StandIn.StopAsync();
        await _StandIn.DisposeAsync();
        // Recursive, so the JSON files the tests wrote are deleted with the folder.
        Directory.Delete(_Folder, true);
    }

    /// <summary>Main with the stand-in's users and the given arguments; what it printed to the console and to errors.</summary>
    private static async Task<(string Out, string Error)> Run(params string[] args)
    {
        // Console writers are process-wide, which is why the collection disables parallel runs.
        // The originals are kept so the finally block can restore them even when Main throws,
        // letting the exception reach Assert.ThrowsAsync.
        var (output, error) = (Console.Out, Console.Error);
        using var outWriter = new StringWriter();
        using var errorWriter = new StringWriter();
        Console.SetOut(outWriter);
        Console.SetError(errorWriter);
        try
        {
            // The credentials are appended after the test's own arguments, so no test passes
            // --user or --password itself.
            await ConfiguratorProgram.Main([.. args, "--user", "admin", "--password", "admin"]);
        }
        finally
        {
            Console.SetOut(output);
            Console.SetError(error);
        }
        return (outWriter.ToString(), errorWriter.ToString());
    }

    /// <summary>
    /// Seed files are taken from the RestoreFiles folder in the test output directory.
    /// </summary>
    private static string RestoreFile(string path) => Path.Combine(AppContext.BaseDirectory, "RestoreFiles", path);

    private string Temp(string name) => Path.Combine(_Folder, name);

    private static TechModelDto ReadModel(string file) => JsonSerializer.Deserialize<TechModelDto>(File.ReadAllText(file))!;

    /// <summary>
    /// Sorted before joining, so two lists with the same names in a different order compare equal:
    /// ["B","A"] and ["A","B"] both give "A,B".
    /// </summary>
    private static string Names<T>(IEnumerable<T> items, Func<T, string> name) => string.Join(",", items.Select(name).Order());

    [Fact]
    public async Task ModelGoesFromFileToProfileAndBack()
    {
        // The model goes into the database "Other", and only that database is later expected to
        // have a model to save.
        await Run("--action", "3", "--file", RestoreFile("Model/Model.json"), "--database", "Other");
        await Run("--action", "2", "--file", Temp("saved.json"), "--database", "Other");

        var loaded = ReadModel(RestoreFile("Model/Model.json"));
        var saved = ReadModel(Temp("saved.json"));
        Assert.Equal(Names(loaded.Types, item => item.Name), Names(saved.Types, item => item.Name));
        // Constants are compared as serialized JSON, so their order and every value must survive
        // the round trip.
        Assert.Equal(JsonSerializer.Serialize(loaded.Constants), JsonSerializer.Serialize(saved.Constants));
        // Only the database loaded into has a model.
        await Assert.ThrowsAsync<InvalidOperationException>(() => Run("--action", "2", "--file", Temp("none.json"), "--database", "Vertical"));
    }

    [Fact]
    public async Task ImportTakesTheServersMetadataOverTheStoredModel()
    {
        await Run("--action", "3", "--file", RestoreFile("Model/Model.json"), "--database", "Vertical");
        // Action 1 reads from the given server and writes the merged model to the file; it runs
        // after the load so that there is a stored model to merge with.
        await Run("--action", "1", "--file", Temp("imported.json"), "--server", _Server, "--database", "Vertical");

        var stored = ReadModel(RestoreFile("Model/Model.json"));
        var imported = ReadModel(Temp("imported.json"));
        // Attributes and link types the stored model lacks come from the server; its constants are
        // carried over.
        Assert.Contains(imported.Attributes, item => item.Name == "Масса");
        Assert.Contains(imported.Links, item => item.Name == "Документы");
        Assert.Equal(JsonSerializer.Serialize(stored.Constants), JsonSerializer.Serialize(imported.Constants));

        // The file loads back: its scripts build.
        await Run("--action", "3", "--file", Temp("imported.json"), "--database", "Vertical");
        // Saving after loading the imported file back shows that the import output is a model the
        // configurator accepts, with its link types included.
        await Run("--action", "2", "--file", Temp("saved.json"), "--database", "Vertical");
        Assert.Contains(ReadModel(Temp("saved.json")).Links, item => item.Name == "Документы");
    }

    [Fact]
    public async Task SettingsAndPresentationModelsGoFromFileToProfileAndBack()
    {
        await Run("--action", "5", "--file", RestoreFile("Settings/Settings.json"), "--database", "Vertical");
        await Run("--action", "4", "--file", Temp("settings.json"), "--database", "Vertical");

        var loaded = JsonNode.Parse(File.ReadAllText(RestoreFile("Settings/Settings.json")))!;
        var saved = JsonNode.Parse(File.ReadAllText(Temp("settings.json")))!;
        // componentsDefinitions must match character for character, while the two sections below
        // are compared as JSON trees.
        Assert.Equal(loaded["componentsDefinitions"]!.ToJsonString(), saved["componentsDefinitions"]!.ToJsonString());
        foreach (var section in new[] { "presentationModels", "treeConfigurations" })
            Assert.True(JsonNode.DeepEquals(loaded[section], saved[section]), section);

        // Loading presentation models replaces the stored ones.
        var models = loaded["presentationModels"].Deserialize<List<PresentationModelDto>>()!;
        // With the first model removed and the next one renamed, merging with the stored models
        // would leave the removed one behind or keep the old name, so only a replacement makes the
        // saved file equal the list.
        models.RemoveAt(0);
        models[0].DisplayName = "Изменённая";
        File.WriteAllText(Temp("models.json"), JsonSerializer.Serialize(models));
        await Run("--action", "7", "--file", Temp("models.json"), "--database", "Vertical");
        await Run("--action", "6", "--file", Temp("saved-models.json"), "--database", "Vertical");
        // The saved file must equal the list's default serialization exactly, as text.
        Assert.Equal(JsonSerializer.Serialize(models), File.ReadAllText(Temp("saved-models.json")));
    }

    [Fact]
    public async Task TreeConfigurationWithoutPermissionsIsSavedWithNone()
    {
        var settings = JsonNode.Parse(File.ReadAllText(RestoreFile("Settings/Settings.json")))!;
        settings["treeConfigurations"]![0]!.AsObject().Remove("permissions");
        File.WriteAllText(Temp("loaded.json"), settings.ToJsonString());
        await Run("--action", "5", "--file", Temp("loaded.json"), "--database", "Vertical");
        await Run("--action", "4", "--file", Temp("settings.json"), "--database", "Vertical");

        // Saving writes the permissions removed above as an empty object, not as null or an absent
        // property.
        Assert.Equal("{}", JsonNode.Parse(File.ReadAllText(Temp("settings.json")))!["treeConfigurations"]![0]!["permissions"]!.ToJsonString());
    }

    [Fact]
    public async Task ConstantsMigrateToTheOtherDatabasesOfTheServer()
    {
        // The target's model lacks the first constant and has its own value of the second.
        var model = ReadModel(RestoreFile("Model/Model.json"));
        // Values are taken from the unchanged model, in file order, before the target copy is
        // altered.
        var source = model.Constants.Select(item => item.Value).ToList();
        model.Constants.RemoveAt(0);
        model.Constants[0].Value = "Своё";
        File.WriteAllText(Temp("target.json"), JsonSerializer.Serialize(model));
        await Run("--action", "3", "--file", RestoreFile("Model/Model.json"), "--database", "Vertical");
        await Run("--action", "3", "--file", Temp("target.json"), "--database", "Archive");

        // Without --rewrite, migration from "Vertical" appends the constants the target lacks and
        // keeps its existing values: with source values [a, b, c] and target values [Своё, c], the
        // target becomes [Своё, c, a].
        await Run("--action", "8", "--server", _Server, "--database", "Vertical");
        await Run("--action", "2", "--file", Temp("kept.json"), "--database", "Archive");
        var kept = ReadModel(Temp("kept.json")).Constants;
        Assert.Equal(source.Count, kept.Count);
        Assert.Equal("Своё", kept[0].Value);
        Assert.Equal(source[0], kept.Last().Value);

        // With --rewrite true, existing constants take the source values but keep their positions,
        // so the same example becomes [b, c, a].
        await Run("--action", "8", "--server", _Server, "--database", "Vertical", "--rewrite", "true");
        await Run("--action", "2", "--file", Temp("rewritten.json"), "--database", "Archive");
        Assert.Equal(source.Skip(1).Append(source[0]), ReadModel(Temp("rewritten.json")).Constants.Select(item => item.Value));
    }

    [Fact]
    public async Task FileIsRequired()
    {
        // Action 2 without --file throws instead of printing, and the message is checked below.
        var missing = await Assert.ThrowsAsync<InvalidOperationException>(() => Run("--action", "2", "--database", "Vertical"));
        Assert.Equal("Параметр --file не задан.", missing.Message);
        // A --file that names a nonexistent file surfaces as FileNotFoundException from the load
        // action.
        await Assert.ThrowsAsync<FileNotFoundException>(() => Run("--action", "3", "--file", Temp("absent.json"), "--database", "Vertical"));
    }

    [Fact]
    public async Task ParametersAreDescribedAndChecked()
    {
        var (help, _) = await Run("--help");
        // Each parameter is listed with its long and short forms joined by a bar.
        foreach (var key in new[] { "--action|-a", "--file|-f", "--server|-s", "--database|-d", "--user|-u", "--password|-p", "--rewrite|-r" })
            Assert.Contains(key, help);
        Assert.Contains("  8 - Мигрировать константы из исходной базы в остальные.", help);

        // Argument errors are written to the error stream rather than thrown: the parameter name
        // on one line, then the reason indented on the next.
        var (_, missing) = await Run("--file", Temp("model.json"));
        Assert.Equal($"--action|-a{Environment.NewLine}  Значение не задано.", missing.Trim());
        var (_, outOfRange) = await Run("--action", "9");
        Assert.Equal($"--action|-a{Environment.NewLine}  Допустимые значения 1-8.", outOfRange.Trim());
        // Neither rejected run reached an action, so the file named by --file was never written.
        Assert.False(File.Exists(Temp("model.json")));
    }
}
