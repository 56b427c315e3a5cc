namespace Welletec.Vertical.Web;

using System.Text.Json.Serialization;

/// <summary>
/// Параметры запроса на перенумерацию дочерних объектов связи.
/// </summary>
public class RenumerateChildObjectsRequestDto
{
    /// <summary>
    /// Идентификатор нумератора, в соответствии с которым осуществляется перенумерация.
    /// </summary>
    [JsonPropertyName("numeratorId")]
    public int? NumeratorId { get; set; }

    /// <summary>
    /// Строка фильтра, определяющего отбор перенумеровываемых объектов.
    /// </summary>
    [JsonPropertyName("filter")]
    public string Filter { get; set; } = string.Empty;
}
