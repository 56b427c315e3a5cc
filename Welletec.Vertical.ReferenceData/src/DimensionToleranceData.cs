/*
 * Loads dimension tolerance groups and preferred-row groups from two JSON files when constructed
 * and exposes them as read-only lists. Unlike the angle data, each group carries basic, favourite
 * and landing flags. These flags are copied in both directions together with the name, while the
 * items are converted one by one between DTO and DimensionTolerance. The preferred rows remain
 * doubles and are passed through as the same list.
 */
using System.Text.Json;
using Welletec.Vertical.ReferenceData.DataTransferObjects;

namespace Welletec.Vertical.ReferenceData;

public class DimensionToleranceData
{
    /// <summary>
    /// Both reads happen synchronously and in this order; if either file is missing, the exception
    /// escapes the constructor.
    /// </summary>
    internal DimensionToleranceData()
    {
        DimensionsList = GetDimensionTolerancesData();
        DimensionPreferredRows = GetDimensionPreferredRows();
    }

    public IReadOnlyList<DimensionReferenceDataTemplate<DimensionTolerance>> DimensionsList { get; }

    public IReadOnlyList<ReferenceDataTemplate<double>> DimensionPreferredRows { get; }

    public DimensionToleranceDataDto ToDto()
    {
        var dimensions = new List<DimensionReferenceDataTemplate<DimensionToleranceDto>>(DimensionsList.Count);
        foreach (var item in DimensionsList)
        {
            // The flags live on the group rather than on its items, so they must be copied here by
            // hand; leaving one out would silently reset it to false in the DTO.
            var dtoItem = new DimensionReferenceDataTemplate<DimensionToleranceDto>
                { Name = item.Name, IsBasic = item.IsBasic, IsFavourite = item.IsFavourite, IsUsedForLanding = item.IsUsedForLanding };
            dtoItem.Items = item.Items.Select(x => x.ToDto()).ToList();
            dimensions.Add(dtoItem);
        }

        return new DimensionToleranceDataDto
        {
            DimensionsList = dimensions,
            DimensionPreferredRows = DimensionPreferredRows
        };
    }

    private static IReadOnlyList<DimensionReferenceDataTemplate<DimensionTolerance>> GetDimensionTolerancesData()
    {
        // The path is relative to the working directory. The file is opened for reading only, and
        // deserializing an empty stream throws instead of yielding an empty list.
        using var fs = new FileStream("DataFiles/DimensionTolerances.json", FileMode.Open, FileAccess.Read);
        // A JSON literal null yields an empty list, so the loop below runs zero times and an empty
        // list is returned.
        var data = JsonSerializer.Deserialize<List<DimensionReferenceDataTemplate<DimensionToleranceDto>>>(fs) ??
                   new List<DimensionReferenceDataTemplate<DimensionToleranceDto>>();

        var dimensions = new List<DimensionReferenceDataTemplate<DimensionTolerance>>(data.Count);
        foreach (var item in data)
        {
            var dimension = new DimensionReferenceDataTemplate<DimensionTolerance>
                { Name = item.Name, IsBasic = item.IsBasic, IsFavourite = item.IsFavourite, IsUsedForLanding = item.IsUsedForLanding };
            dimension.Items = item.Items.Select(x => new DimensionTolerance(x)).ToList();
            dimensions.Add(dimension);
        }

        return dimensions;
    }

    private static IReadOnlyList<ReferenceDataTemplate<double>> GetDimensionPreferredRows()
    {
        // Same behaviour as the tolerance file: the file is opened for reading only.
        using var fs = new FileStream("DataFiles/DimensionPreferredRows.json", FileMode.Open, FileAccess.Read);
        return JsonSerializer.Deserialize<List<ReferenceDataTemplate<double>>>(fs) ??
               new List<ReferenceDataTemplate<double>>();
    }
}
