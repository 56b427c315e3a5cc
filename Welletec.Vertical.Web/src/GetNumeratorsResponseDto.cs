using System.Text.Json.Serialization;

namespace Welletec.Vertical.Web;

/// <summary>
/// Нумератор модели и признак его использования объектом.
/// </summary>
public class GetNumeratorsResponseDto
{
    [JsonPropertyName("id")]
    public int Id { get; set; }

    [JsonPropertyName("displayName")]
    public string DisplayName { get; set; } = string.Empty;

    [JsonPropertyName("isEnabled")]
    public bool IsEnabled { get; set; }
}
