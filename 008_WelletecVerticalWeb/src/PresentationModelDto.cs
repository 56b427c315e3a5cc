using System.Text.Json.Serialization;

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

    [JsonPropertyName("isSystem")]
    public bool IsSystem { get; set; }

    [JsonPropertyName("isVisible")]
    public bool IsVisible { get; set; }

    [JsonPropertyName("items")]
    public List<PresentationModelItemDto> Items { get; set; } = new();
}

/// <summary>
/// Элемент модели представления: фильтр связей (например "[1]" или "1[2]") и вложенные элементы.
/// </summary>
public class PresentationModelItemDto
{
    [JsonPropertyName("filter")]
    public string Filter { get; set; } = string.Empty;

    [JsonPropertyName("items")]
    public List<PresentationModelItemDto> Items { get; set; } = new();
}
