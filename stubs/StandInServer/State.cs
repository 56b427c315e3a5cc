// Part of the stand-in for the servers the product calls: the one place holding its in-memory
// state. Each area adds its members and its seed loading in a partial part in its own folder
// (see the comment at the top of Program.cs).
using System.Text.Json;

namespace StandInServer;

public sealed partial class StandInState
{
    private readonly string _SeedPath;

    public StandInState(string seedPath)
    {
        _SeedPath = seedPath;
        LoadCommon();
        LoadReferenceData();
        LoadPdm();
    }

    /// <summary>Held by every route while it reads or changes the state.</summary>
    public object Sync { get; } = new();

    /// <summary>JSON as on the wire: camelCase names, matched case-insensitively.</summary>
    public static readonly JsonSerializerOptions JsonOptions = new(JsonSerializerDefaults.Web);

    /// <summary>Reads a seed file, by its path under Seed/ (e.g. "Common/users.json").</summary>
    public T ReadSeed<T>(string relativePath) =>
        JsonSerializer.Deserialize<T>(File.ReadAllText(Path.Combine(_SeedPath, relativePath)), JsonOptions)
        ?? throw new InvalidOperationException($"The seed file {relativePath} is empty.");

    partial void LoadCommon();

    partial void LoadReferenceData();

    partial void LoadPdm();
}
