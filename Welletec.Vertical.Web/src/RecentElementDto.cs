/*
 * Carries one recently viewed element as JSON: display name, location, optional thumbnail, pin
 * flag, and free-form string pairs for any other data.
 */
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Web;

/// <summary>
/// Последний просмотренный элемент пользователя.
/// </summary>
public class RecentElementDto
{
    [JsonPropertyName("displayName")]
    public string DisplayName { get; set; } = string.Empty;

    [JsonPropertyName("location")]
    public string Location { get; set; } = string.Empty;

    /// <summary>
    /// Thumbnail is the only nullable text here; the other strings default to empty.
    /// </summary>
    [JsonPropertyName("thumbnail")]
    public string? Thumbnail { get; set; }

    [JsonPropertyName("isPinned")]
    public bool IsPinned { get; set; }

    [JsonPropertyName("customData")]
    public Dictionary<string, string> CustomData { get; set; } = new();
}
