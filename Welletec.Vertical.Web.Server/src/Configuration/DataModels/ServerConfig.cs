/*
 * A mutable settings record that exposes concrete nested types to the code that builds and edits
 * it, while IServerConfig readers get interface views. Its attributes map the properties to the
 * camel-case keys that SaveServerConfig writes.
 */
using Microsoft.Extensions.Configuration;
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Web.Server.Configuration.DataModels
{
    /// <summary>
    /// Настройки сервера.
    /// </summary>
    internal record ServerConfig : IServerConfig
    {
        /// <summary>
        /// Идентификатор сервера.
        /// </summary>
        [JsonPropertyName("identifier")]
        [ConfigurationKeyName("identifier")]
        public string Identifier { get; set; } = string.Empty;

        /// <summary>
        /// Параметры подключения для клиентских приложений.
        /// </summary>
        [JsonPropertyName("commonServer")]
        [ConfigurationKeyName("commonServer")]
        public CommonServerConfig CommonServer { get; set; } = new();

        /// <summary>
        /// Настройки аутентификации сервера.
        /// </summary>
        [JsonPropertyName("authentication")]
        [ConfigurationKeyName("authentication")]
        public AuthenticationConfig Authentication { get; set; } = new();

        /// <summary>
        /// These explicit interface members return the same nested instances, typed as interfaces,
        /// so edits made through the concrete properties show through IServerConfig.
        /// </summary>
        string IServerConfig.Identifier => Identifier;
        ICommonServerConfig IServerConfig.CommonServer => CommonServer;
        IAuthenticationConfig IServerConfig.Authentication => Authentication;
    }
}
