using System.Text.Json.Serialization;

namespace Welletec.Vertical.Web.Server.Configuration.DataModels
{
    /// <summary>
    /// Параметры подключения RabbitMq по протоколу TLS (SSL).
    /// </summary>
    internal record RabbitMqSslConfig : IRabbitMqSslConfig
    {
        /// <summary>
        /// Включить соединение по протоколу SSL.
        /// </summary>
        [JsonPropertyName("enabled")]
        public bool Enabled { get; set; } = false;

        /// <summary>
        /// Устанавливаемое имя сервера.
        /// </summary>
        [JsonPropertyName("serverName")]
        public string ServerName { get; set; } = string.Empty;

        /// <summary>
        /// Путь к файлу сертификата с закрытым ключом.
        /// </summary>
        [JsonPropertyName("certPath")]
        public string CertPath { get; set; } = string.Empty;

        /// <summary>
        /// Пароль доступа к закрытому ключу из файла сертификата.
        /// </summary>
        [JsonPropertyName("certPassphrase")]
        public string CertPassphrase { get; set; } = string.Empty;

        /// <summary>
        /// Игнорировать ошибки при проверке цепочки сертификатов.
        /// </summary>
        [JsonPropertyName("ignoreRemoteCertificateChainErrors")]
        public bool IgnoreRemoteCertificateChainErrors { get; set; } = false;
    }
}
