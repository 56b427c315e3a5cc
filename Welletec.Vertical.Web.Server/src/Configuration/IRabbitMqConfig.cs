/*
 * Connection settings for the RabbitMQ bus: host, port, virtual host, credentials, an API URL and
 * a nested TLS block.
 */
namespace Welletec.Vertical.Web.Server.Configuration
{
    /// <summary>
    /// Параметры подключения к шине RabbitMq.
    /// </summary>
    internal interface IRabbitMqConfig
    {
        string Host { get; }
        int Port { get; }
        string VirtualHost { get; }
        string User { get; }
        string Password { get; }
        string ApiUrl { get; }
        IRabbitMqSslConfig Ssl { get; }
    }
}
