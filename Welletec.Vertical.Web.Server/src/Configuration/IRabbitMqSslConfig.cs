namespace Welletec.Vertical.Web.Server.Configuration
{
    /// <summary>
    /// Параметры подключения RabbitMq по протоколу TLS (SSL).
    /// </summary>
    internal interface IRabbitMqSslConfig
    {
        bool Enabled { get; }
        string ServerName { get; }
        string CertPath { get; }
        string CertPassphrase { get; }
        bool IgnoreRemoteCertificateChainErrors { get; }
    }
}
