/*
 * Describes one presentation of the object tree for JSON exchange: its string id, name, display
 * name and description, two flags, and its items, which nest to form the tree. Text members start
 * empty, so an unset model serializes with empty strings rather than nulls.
 */
using System.Text.Json.Serialization;
using Welletec.Vertical.Core.DataModels;

namespace Welletec.Vertical.Web;

/// <summary>
/// Модель представления дерева объектов.
/// </summary>
public class PresentationModelDto
{
    [JsonPropertyName("id")]
    public string Id { get; set; } = string.Empty;

    [JsonPropertyName("name")]
    public string Name { get; set; } = string.Empty;

    [JsonPropertyName("displayName")]
    public string DisplayName { get; set; } = string.Empty;

    [JsonPropertyName("description")]
    public string Description { get; set; } = string.Empty;

    /// <summary>
    /// IsSystem and IsVisible default to false when the JSON omits them.
    /// </summary>
    [JsonPropertyName("isSystem")]
    public bool IsSystem { get; set; }

    [JsonPropertyName("isVisible")]
    public bool IsVisible { get; set; }

    /// <summary>
    /// Элементы: фильтр связей (например "[1]" или "1[2]") и вложенные элементы.
    /// </summary>
    [JsonPropertyName("items")]
    public List<TechObjectsTreeModelItemDto> Items { get; set; } = new();
}
