namespace Welletec.Vertical.Web;

using System.Text.Json.Serialization;

/// <summary>
/// Парметры запроса на перерасчет порядка объектов.
/// </summary>
public class ReorderChildObjectsRequestDto
{
    /// <summary>
    /// Фильтр, определяющий отбор пересчитываемых объектов.
    /// </summary>
    [JsonPropertyName("filter")]
    public string Filter { get; set; } = string.Empty;
}
