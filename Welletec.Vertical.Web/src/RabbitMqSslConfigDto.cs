namespace Welletec.Vertical.Web;

using System.Text.Json.Serialization;

using Welletec.Common.Web.Swagger;

/// <summary>
/// Конфигурация SSL подключения к RabbitMq, которая передается с фронта.
/// </summary>
[SwaggerExclude]
public record RabbitMqSslConfigDto
{
    /// <summary>
    /// Использовать SSL-подключение к брокеру сообщений RabbitMq.
    /// </summary>
    [JsonPropertyName("enabled")]
    public bool Enabled { get; set; }

    /// <summary>
    /// Имя хоста.
    /// </summary>
    [JsonPropertyName("serverName")]
    public string ServerName { get; set; } = string.Empty;

    /// <summary>
    /// Путь к файлу с сертификатами.
    /// </summary>
    [JsonPropertyName("certPath")]
    public string CertPath { get; set; } = string.Empty;

    /// <summary>
    /// Пароль к сертификатам из файла.
    /// </summary>
    [JsonPropertyName("certPassphrase")]
    public string? CertPassphrase { get; set; } = string.Empty;
}
