using System.Text.Json.Serialization;

namespace Welletec.Vertical.Web.Server.Configuration.DataModels
{
    /// <summary>
    /// Параметры подключения к шинe RabbitMq.
    /// </summary>
    internal record RabbitMqConfig : IRabbitMqConfig
    {
        /// <summary>
        /// Адрес хоста шины.
        /// </summary>
        [JsonPropertyName("host")]
        public string Host { get; set; } = "localhost";

        /// <summary>
        /// Порт подключения к шине.
        /// </summary>
        [JsonPropertyName("port")]
        public int Port { get; set; } = 5672;

        /// <summary>
        /// Имя Virtual host для работы с шиной.
        /// </summary>
        [JsonPropertyName("virtualHost")]
        public string VirtualHost { get; set; } = "/";

        /// <summary>
        /// Имя пользователя RabbitMQ для подключения.
        /// </summary>
        [JsonPropertyName("user")]
        public string User { get; set; } = string.Empty;

        /// <summary>
        /// Пароль пользователя для подключения.
        /// </summary>
        [JsonPropertyName("password")]
        public string Password { get; set; } = string.Empty;

        /// <summary>
        /// Адрес API сервера.
        /// </summary>
        [JsonPropertyName("apiUrl")]
        public string ApiUrl { get; set; } = string.Empty;

        /// <summary>
        /// Настройки SSL.
        /// </summary>
        [JsonPropertyName("ssl")]
        public RabbitMqSslConfig Ssl { get; set; } = new();

        /// <summary>
        /// The interface gets the read-only IRabbitMqSslConfig view, while the concrete Ssl
        /// property stays settable for binding and deserialization. JsonPropertyName affects only
        /// System.Text.Json; configuration binding matches property names case-insensitively.
        /// </summary>
        IRabbitMqSslConfig IRabbitMqConfig.Ssl => Ssl;
    }
}
