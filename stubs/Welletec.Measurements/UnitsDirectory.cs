// Stand-in for the maker's Welletec.Measurements units directory (UnitsDirectory, MeasurementUnit),
// which no registry serves. It is filled from the body of the reference-data server's
// POST api/v1/measure/get-all: a JSON array of units, [{"id": "<GUID>", ...}, ...] (other members
// are ignored; property names are matched case-insensitively). An empty body gives an empty
// directory.
using System.Text.Json;

namespace Welletec.Measurements;

/// <summary>Measurement unit.</summary>
public class MeasurementUnit
{
    /// <summary>Identifier of the unit: its GUID as text.</summary>
    public string Id { get; set; } = string.Empty;
}

/// <summary>Directory of the known measurement units.</summary>
public class UnitsDirectory
{
    private readonly List<MeasurementUnit> _Units;

    private UnitsDirectory(List<MeasurementUnit> units) => _Units = units;

    /// <summary>The directory last initialized; empty until Initialize is called.</summary>
    public static UnitsDirectory Instance { get; private set; } = new([]);

    /// <summary>Replaces the directory with the units of the JSON text (see the file comment).</summary>
    public static void Initialize(string json)
    {
        Instance = new(string.IsNullOrWhiteSpace(json)
            ? []
            : JsonSerializer.Deserialize<List<MeasurementUnit>>(json, new JsonSerializerOptions { PropertyNameCaseInsensitive = true }) ?? []);
    }

    /// <summary>The unit with the GUID, or null.</summary>
    public MeasurementUnit? FindUnit(Guid id) =>
        _Units.FirstOrDefault(item => Guid.TryParse(item.Id, out var unitId) && unitId == id);

    /// <summary>The unit whose GUID the text holds (in any GUID notation), or null.</summary>
    public MeasurementUnit? FindUnit(string id) => Guid.TryParse(id, out var guid) ? FindUnit(guid) : null;
}
