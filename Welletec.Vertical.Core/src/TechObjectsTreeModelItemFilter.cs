namespace Welletec.Vertical.Core;

/// <summary>
/// Фильтр узла модели дерева объектов: "[1,2]" — объекты типов 1 и 2, "3[1,2]" — объекты типов 1
/// и 2, связанные связью типа 3.
/// </summary>
public class TechObjectsTreeModelItemFilter
{
    private TechObjectsTreeModelItemFilter(TechObjectsTreeModelItemFilterType type, int? linkId, int[] typesIds)
    {
        Type = type;
        LinkId = linkId;
        TypesIds = typesIds;
    }

    public TechObjectsTreeModelItemFilterType Type { get; }

    /// <summary>
    /// Идентификатор типа связи.
    /// </summary>
    public int? LinkId { get; }

    /// <summary>
    /// Идентификаторы типов объектов.
    /// </summary>
    public int[] TypesIds { get; }

    /// <summary>
    /// Разбирает фильтр; строка другого вида даёт фильтр <see cref="TechObjectsTreeModelItemFilterType.None"/>.
    /// </summary>
    public static TechObjectsTreeModelItemFilter Parse(string filter)
    {
        var none = new TechObjectsTreeModelItemFilter(TechObjectsTreeModelItemFilterType.None, null, []);
        var open = filter.IndexOf('[');
        if (open < 0 || !filter.EndsWith(']'))
            return none;
        int? linkId = null;
        if (open > 0)
        {
            if (!int.TryParse(filter[..open], out var id))
                return none;
            linkId = id;
        }
        var ids = new List<int>();
        foreach (var item in filter[(open + 1)..^1].Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
        {
            if (!int.TryParse(item, out var id))
                return none;
            ids.Add(id);
        }
        var type = linkId == null ? TechObjectsTreeModelItemFilterType.TypesIds : TechObjectsTreeModelItemFilterType.LinkedTypes;
        return new TechObjectsTreeModelItemFilter(type, linkId, ids.ToArray());
    }

    public override string ToString() => Type == TechObjectsTreeModelItemFilterType.None ? string.Empty : $"{LinkId}[{string.Join(",", TypesIds)}]";
}
