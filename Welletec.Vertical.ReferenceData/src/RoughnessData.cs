/*
 * Loads named roughness groups from one JSON file at construction and keeps them as read-only
 * lists of Roughness objects. ToDto walks the groups again, keeping each name and converting every
 * item back to a RoughnessDto. The result therefore mirrors the loaded file in group and item
 * order.
 */
using System.Text.Json;
using Welletec.Vertical.ReferenceData.DataTransferObjects;

namespace Welletec.Vertical.ReferenceData;

public class RoughnessData
{
    /// <summary>
    /// Only one file is read here; if it is missing, the constructor throws.
    /// </summary>
    internal RoughnessData()
    {
        RoughnessList = GetRoughnessData();
    }

    public IReadOnlyList<ReferenceDataTemplate<Roughness>> RoughnessList { get; }

    public RoughnessDataDto ToDto()
    {
        var roughnessList = new List<ReferenceDataTemplate<RoughnessDto>>(RoughnessList.Count);
        foreach (var item in RoughnessList)
        {
            var dtoItem = new ReferenceDataTemplate<RoughnessDto> { Name = item.Name };
            dtoItem.Items = item.Items.Select(x => x.ToDto()).ToList();
            roughnessList.Add(dtoItem);
        }

        return new RoughnessDataDto
        {
            RoughnessList = roughnessList
        };
    }

    private static IReadOnlyList<ReferenceDataTemplate<Roughness>> GetRoughnessData()
    {
        // The path is relative to the working directory. The file is opened for reading only; a
        // JSON null gives an empty list.
        using var fs = new FileStream("DataFiles/Roughness.json", FileMode.Open, FileAccess.Read);
        var data = JsonSerializer.Deserialize<List<ReferenceDataTemplate<RoughnessDto>>>(fs) ??
                   new List<ReferenceDataTemplate<RoughnessDto>>();
        // One domain group is produced for each DTO group, so the capacity is known in advance.
        var roughnessList = new List<ReferenceDataTemplate<Roughness>>(data.Count);
        foreach (var item in data)
        {
            var roughness = new ReferenceDataTemplate<Roughness> { Name = item.Name };
            roughness.Items = item.Items.Select(x => new Roughness(x)).ToList();
            roughnessList.Add(roughness);
        }

        return roughnessList;
    }
}
