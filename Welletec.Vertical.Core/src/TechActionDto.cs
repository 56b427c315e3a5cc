using System.Text.Json.Serialization;

namespace Welletec.Vertical.Core;

/// <summary>
/// Действие над объектом.
/// </summary>
public class TechActionDto
{
    /// <summary>
    /// Логин автора действия.
    /// </summary>
    [JsonPropertyName("authorName")]
    public string AuthorName { get; set; } = string.Empty;

    /// <summary>
    /// Имя и фамилия автора действия.
    /// </summary>
    [JsonPropertyName("authorFullName")]
    public string AuthorFullName { get; set; } = string.Empty;

    /// <summary>
    /// Дата выполнения действия.
    /// </summary>
    [JsonPropertyName("date")]
    public DateTime? Date { get; set; }
}
