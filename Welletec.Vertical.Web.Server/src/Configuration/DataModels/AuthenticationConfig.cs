using Microsoft.Extensions.Configuration;
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Web.Server.Configuration.DataModels
{
    /// <summary>
    /// Настройки аутентификации сервера.
    /// </summary>
    internal record AuthenticationConfig : IAuthenticationConfig
    {
        /// <summary>
        /// Путь к файлу с открытым ключом сервера.
        /// </summary>
        [JsonPropertyName("publicKeyPath")]
        [ConfigurationKeyName("publicKeyPath")]
        public string PublicKeyPath { get; set; } = string.Empty;
    }
}
