using System.Text.Json.Serialization;

namespace Welletec.Vertical.Web;

/// <summary>
/// Модель запроса динамического статуса объекта, заданного типом и значением ключевого атрибута.
/// </summary>
public class GetObjectDynamicStatusRequestDto
{
    [JsonPropertyName("typeName")]
    public string TypeName { get; set; } = string.Empty;

    [JsonPropertyName("keyAttributeName")]
    public string KeyAttributeName { get; set; } = string.Empty;
}
