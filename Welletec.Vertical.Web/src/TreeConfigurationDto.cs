using System.Text.Json;
using System.Text.Json.Serialization;
using Welletec.Vertical.Core.DataModels;

namespace Welletec.Vertical.Web;

/// <summary>
/// Конфигурация дерева-таблицы.
/// </summary>
public class TreeConfigurationDto
{
    [JsonPropertyName("id")]
    public string Id { get; set; } = string.Empty;

    [JsonPropertyName("name")]
    public string Name { get; set; } = string.Empty;

    [JsonPropertyName("displayName")]
    public string DisplayName { get; set; } = string.Empty;

    [JsonPropertyName("columns")]
    public List<TreeConfigurationColumnDto> Columns { get; set; } = new();

    [JsonPropertyName("permissions")]
    public TechPermissionsSetDto Permissions { get; set; } = new();
}

/// <summary>
/// Колонка конфигурации дерева-таблицы. Сервер её не разбирает: все свойства клиента хранятся и
/// возвращаются как есть.
/// </summary>
public class TreeConfigurationColumnDto
{
    [JsonExtensionData]
    public Dictionary<string, JsonElement> Properties { get; set; } = new();
}
