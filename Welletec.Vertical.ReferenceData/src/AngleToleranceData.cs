/*
 * Loads angle tolerance groups and preferred-row groups from two JSON files once, when the object
 * is built, and keeps them as read-only lists. On load, each group's DTO items become
 * AngleTolerance instances, and ToDto turns them back into DTOs. The preferred rows stay plain
 * doubles and are handed over as the same list in both directions. The constructor is internal, so
 * instances are created inside this assembly, as TechReferenceData does.
 */
using System.Text.Json;
using Welletec.Vertical.ReferenceData.DataTransferObjects;

namespace Welletec.Vertical.ReferenceData;

public class AngleToleranceData
{
    /// <summary>
    /// Both files are read synchronously here, tolerances first; a missing file makes FileStream
    /// throw, and the constructor then fails without producing an object.
    /// </summary>
    internal AngleToleranceData()
    {
        AnglesList = GetAngleTolerancesData();
        AnglePreferredRows = GetAnglePreferredRows();
    }

    public IReadOnlyList<ReferenceDataTemplate<AngleTolerance>> AnglesList { get; }

    public IReadOnlyList<ReferenceDataTemplate<double>> AnglePreferredRows { get; }

    public AngleToleranceDataDto ToDto()
    {
        // Capacity is preset to the group count, since exactly one DTO group is added for each
        // domain group.
        var anglesList = new List<ReferenceDataTemplate<AngleToleranceDto>>(AnglesList.Count);
        foreach (var item in AnglesList)
        {
            var dtoItem = new ReferenceDataTemplate<AngleToleranceDto> { Name = item.Name };
            dtoItem.Items = item.Items.Select(x => x.ToDto()).ToList();
            anglesList.Add(dtoItem);
        }

        return new AngleToleranceDataDto
        {
            AnglesList = anglesList,
            AnglePreferredRows = AnglePreferredRows
        };
    }

    private static IReadOnlyList<ReferenceDataTemplate<AngleTolerance>> GetAngleTolerancesData()
    {
        // The path is relative to the process working directory. The file is opened for reading
        // only, and deserializing an empty stream throws a JsonException rather than returning null.
        using var fs = new FileStream("DataFiles/AngleTolerances.json", FileMode.Open, FileAccess.Read);
        var data = JsonSerializer.Deserialize<List<ReferenceDataTemplate<AngleToleranceDto>>>(fs) ??
                   new List<ReferenceDataTemplate<AngleToleranceDto>>();
        var anglesList = new List<ReferenceDataTemplate<AngleTolerance>>(data.Count);
        foreach (var item in data)
        {
            var angleTolerance = new ReferenceDataTemplate<AngleTolerance> { Name = item.Name };
            angleTolerance.Items = item.Items.Select(x => new AngleTolerance(x)).ToList();
            anglesList.Add(angleTolerance);
        }

        return anglesList;
    }

    private static IReadOnlyList<ReferenceDataTemplate<double>> GetAnglePreferredRows()
    {
        // Same behaviour as the tolerance file: the file is opened for reading only.
        using var fs = new FileStream("DataFiles/AnglePreferredRows.json", FileMode.Open, FileAccess.Read);
        return JsonSerializer.Deserialize<List<ReferenceDataTemplate<double>>>(fs) ??
               new List<ReferenceDataTemplate<double>>();
    }
}
