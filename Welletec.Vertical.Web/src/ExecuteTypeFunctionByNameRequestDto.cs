using System.Text.Json.Serialization;

namespace Welletec.Vertical.Web;

/// <summary>
/// Модель запроса для выполнения функции типа объекта по имени.
/// </summary>
public class ExecuteTypeFunctionByNameRequestDto
{
    /// <summary>
    /// Имя функции
    /// </summary>
    [JsonPropertyName("functionName")]
    public string FunctionName { get; set; } = string.Empty;

    /// <summary>
    /// Id связи, через которую получен объект
    /// </summary>
    [JsonPropertyName("linkId")]
    public int? LinkId { get; set; }
}
