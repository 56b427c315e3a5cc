/*
 * Reads a flat list of tolerance values and a single group of geometrical characteristics from two
 * JSON files at construction. The values stay plain doubles. Each characteristic DTO becomes a
 * GeometricalTolerance, and ToDto converts it back.
 */
using System.Text.Json;
using Welletec.Vertical.ReferenceData.DataTransferObjects;

namespace Welletec.Vertical.ReferenceData;

public class GeometricalToleranceData
{
    internal GeometricalToleranceData()
    {
        ToleranceValues = GetGeometricalTolerancesData();
        ToleranceCharacteristics = GetGeometricalCharacteristicData();
    }

    public IReadOnlyList<double> ToleranceValues { get; }

    public IReadOnlyList<GeometricalTolerance> ToleranceCharacteristics { get; }

    public GeometricalToleranceDataDto ToDto()
    {
        return new GeometricalToleranceDataDto
        {
            ToleranceValues = ToleranceValues,
            ToleranceCharacteristics = ToleranceCharacteristics.Select(item => item.ToDto()).ToList(),
        };
    }

    private static IReadOnlyList<double> GetGeometricalTolerancesData()
    {
        // The file is opened for reading only; a JSON null gives an empty list.
        using var fs = new FileStream("DataFiles/GeometricalTolerances.json", FileMode.Open, FileAccess.Read);
        return JsonSerializer.Deserialize<List<double>>(fs) ??
               new List<double>();
    }

    private static IReadOnlyList<GeometricalTolerance> GetGeometricalCharacteristicData()
    {
        // This file holds one template object rather than a list of groups; its name is read but
        // discarded, and only the items are kept.
        using var fs = new FileStream("DataFiles/GeometricalCharacteristics.json", FileMode.Open, FileAccess.Read);
        // If the JSON is null, the fallback template's items default to an empty list, so the
        // result is empty rather than null.
        var data = JsonSerializer.Deserialize<ReferenceDataTemplate<GeometricalToleranceDto>>(fs) ??
                   new ReferenceDataTemplate<GeometricalToleranceDto>();
        return data.Items.Select(x => new GeometricalTolerance(x)).ToList();
    }
}
