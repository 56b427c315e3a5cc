using System.Text.Json.Serialization;

namespace Welletec.Vertical.Web;

/// <summary>
/// Модель запроса для перемещения объекта: объект, его прежняя связь и фильтр перенумерации.
/// </summary>
public record MoveObjectRequestDto : CopyObjectRequestDto
{
    /// <summary>
    /// Фильтр, по которому перенумеровываются дочерние объекты
    /// </summary>
    [JsonPropertyName("filter")]
    public string? Filter { get; set; }
}
