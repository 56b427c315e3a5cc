using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Welletec.Vertical.Web.Server.Configuration
{
    /// <summary>
    /// Методы-расширения для работы с конфигурацией сервера.
    /// </summary>
    internal static class ConfigurationExtensions
    {
        /// <summary>
        /// Зарегистрировать настройки сервера в DI-контейнере.
        /// </summary>
        /// <param name="services">Коллекция сервисов.</param>
        /// <returns>Цель - объект <see cref="IServiceCollection" />.</returns>
        public static IServiceCollection AddServerConfig(this IServiceCollection services)
        {
            // Scoped, so each request scope gets its own object. Without a registered
            // IConfiguration, default values are used.
            return services.AddScoped(provider => provider.GetService<IConfiguration>()?.GetServerConfig() ?? new DataModels.ServerConfig());
        }

        /// <summary>
        /// Получить настройки сервера из конфигурации.
        /// </summary>
        /// <param name="config">Конфигурация сервера.</param>
        /// <returns>Цель - объект <see cref="IServerConfig" />.</returns>
        public static IServerConfig GetServerConfig(this IConfiguration config)
        {
            // The key "Identifier" matches "identifier" in the file because configuration keys are
            // case-insensitive. Authentication is not read here and keeps its default; read it
            // with GetAuthenticationConfig.
            DataModels.ServerConfig result = new()
            {
                Identifier = config.GetSection(nameof(IServerConfig.Identifier)).Value ?? string.Empty,
                CommonServer = config.GetSection(nameof(IServerConfig.CommonServer)).Get<DataModels.CommonServerConfig>() ?? new()
            };

            return result;
        }

        /// <summary>
        /// Получить настройки аутентификации сервера из конфигурации.
        /// </summary>
        /// <param name="config">Конфигурация сервера.</param>
        /// <returns>Цель - объект <see cref="IAuthenticationConfig" />.</returns>
        public static DataModels.AuthenticationConfig GetAuthenticationConfig(this IConfiguration config)
        {
            // A missing section gives a new object with an empty PublicKeyPath.
            DataModels.AuthenticationConfig result = config.GetSection(nameof(IServerConfig.Authentication)).Get<DataModels.AuthenticationConfig>() ?? new();
            return result;
        }

        /// <summary>
        /// Обновить настройки сервера в конфигурации.
        /// </summary>
        /// <param name="config">Конфигурация сервера.</param>
        /// <param name="serverConfig">Настройки сервера.</param>
        public static void SetServerConfig(this IConfiguration config, DataModels.ServerConfig serverConfig)
        {
            // This changes only the in-memory configuration; the file is written only by
            // SaveServerConfig.
            config.GetSection(nameof(DataModels.ServerConfig.Identifier)).Value = serverConfig.Identifier;

            IConfigurationSection commonServerSection = config.GetSection(nameof(DataModels.ServerConfig.CommonServer));
            // Only these leaf keys are written; other keys in the same sections keep their values.
            commonServerSection.GetSection(nameof(IServerConfig.CommonServer.LocalAddress)).Value = serverConfig.CommonServer.LocalAddress;
            commonServerSection.GetSection(nameof(IServerConfig.CommonServer.RemoteAddress)).Value = serverConfig.CommonServer.RemoteAddress;

            config.GetSection(nameof(DataModels.ServerConfig.Authentication)).GetSection(nameof(IServerConfig.Authentication.PublicKeyPath)).Value = serverConfig.Authentication.PublicKeyPath;
        }

        /// <summary>
        /// Сохранить настройки сервера в JSON-файле.
        /// </summary>
        /// <param name="config">Конфигурация сервера.</param>
        /// <exception cref="InvalidOperationException" />
        public static void SaveServerConfig(this IConfigurationRoot config)
        {
            var saveToFile = ConfigurationFiles.ServerConfig;
            if (saveToFile.IsReadOnly)
            {
                throw new InvalidOperationException($"Файл '{saveToFile.FullName}' доступен только для чтения.");
            }

            // Keys are lower camelCase to match the file. Top-level keys other than these three
            // are not written back.
            var node = new JsonObject()
            {
                ["identifier"] = config.GetSection(nameof(IServerConfig.Identifier)).Value,
                ["commonServer"] = config.GetSection(nameof(IServerConfig.CommonServer)).ConvertToJsonObject(),
                ["authentication"] = config.GetSection(nameof(IServerConfig.Authentication)).ConvertToJsonObject()
            };

            // Replaces the whole file content.
            File.WriteAllText(saveToFile.FullName, node.ToJsonString(Globals.DefaultJsonSerializerOptions));
        }

        /// <summary>
        /// Преобразование в объект JSON.
        /// </summary>
        /// <param name="section">Раздел конфигурации.</param>
        /// <returns>Цель - объект с типом <see cref="JsonObject" />.</returns>
        private static JsonObject ConvertToJsonObject(this IConfigurationSection section)
        {
            JsonObject result = [];

            // Configuration keeps every value as a string, so numbers and booleans come back as
            // JSON strings. Arrays appear as index-keyed children, so ["a","b"] is written as
            // {"0":"a","1":"b"}.
            foreach (var childSection in section.GetChildren())
            {
                if (childSection.GetChildren().Any())
                {
                    result[childSection.Key] = ConvertToJsonObject(childSection);
                }
                else
                {
                    result[childSection.Key] = childSection.Value;
                }
            }

            return result;
        }
    }
}
