using System.Text.Json.Serialization;

namespace Welletec.Vertical.Web;

/// <summary>
/// Модель запроса дочерних элементов дерева объектов.
/// </summary>
public class TechObjectsTreeItemsRequestDto
{
    [JsonPropertyName("parentObjectId")]
    public int ParentObjectId { get; set; }

    /// <summary>
    /// Фильтры связей через ';'; пустой фильтр отбирает все связи
    /// </summary>
    [JsonPropertyName("filter")]
    public string? Filter { get; set; }

    [JsonPropertyName("columns")]
    public List<string> Columns { get; set; } = new();

    [JsonPropertyName("isLinkEntriesRequired")]
    public bool IsLinkEntriesRequired { get; set; }
}
