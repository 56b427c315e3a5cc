namespace Welletec.Vertical.Web;

using System.Text.Json.Serialization;

/// <summary>
/// Результат перерасчета порядка объектов.
/// </summary>
public class ReorderChildObjectsResponseDto
{
    /// <summary>
    /// Идентификатор объекта.
    /// </summary>
    [JsonPropertyName("linkId")]
    public int LinkId { get; set; }

    /// <summary>
    /// Присвоенный порядок.
    /// </summary>
    [JsonPropertyName("order")]
    public int? Order { get; set; }
}
