using System.Text.Json.Serialization;

namespace Welletec.Vertical.Web.Server.Configuration.DataModels
{
    /// <summary>
    /// Параметры подключения для клиентских приложений.
    /// </summary>
    internal class CommonServerConfig : ICommonServerConfig
    {
        /// <summary>
        /// Адрес сервера для обращений из клиентских приложений Вертикали.
        /// </summary>
        [JsonPropertyName("remoteAddress")]
        public string RemoteAddress { get; set; } = string.Empty;

        /// <summary>
        /// Адрес сервера во внутреннем контуре кластера.
        /// </summary>
        [JsonPropertyName("localAddress")]
        public string LocalAddress { get; set; } = string.Empty;
    }
}
