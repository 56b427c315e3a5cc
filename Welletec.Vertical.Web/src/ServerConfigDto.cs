namespace Welletec.Vertical.Web;

using System.Text.Json.Serialization;

using Welletec.Common.Web.Swagger;

/// <summary>
/// Начальные параметры подключения, которые передаются с фронта.
/// </summary>
[SwaggerExclude]
public record ServerConfigDto
{
    /// <summary>
    /// Идентификатор подключения.
    /// </summary>
    [JsonPropertyName("identifier")]
    public string Identifier { get; set; }= string.Empty;

    /// <summary>
    /// Настройки для подключения к общему серверу приложений.
    /// </summary>
    [JsonPropertyName("commonServer")]
    public CommonServerConfigDto CommonServer { get; set; } = new();
}
