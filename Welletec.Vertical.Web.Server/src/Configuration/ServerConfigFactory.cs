/*
 * Loads the server settings file into an IConfiguration, giving the server a lasting identifier on
 * first run. The file must exist. A missing or empty identifier is set to a new GUID and written
 * back to the file before the configuration is returned.
 */
using Serilog;
using Microsoft.Extensions.Configuration;

namespace Welletec.Vertical.Web.Server.Configuration
{
    /// <summary>
    /// Фабрика создания объектов конфигурации сервера.
    /// </summary>
    internal static class ServerConfigFactory
    {
        /// <summary>
        /// Загрузить конфигурацию из файла.
        /// </summary>
        /// <exception cref="InvalidOperationException" />
        public static IConfiguration Load()
        {
            var configPath = ConfigurationFiles.ServerConfig;
            if (!configPath.Exists)
            {
                throw new InvalidOperationException($"Файл '{configPath.FullName}' не найден.");
            }

            var result = new ConfigurationBuilder().AddJsonFile(configPath.FullName, optional: false, reloadOnChange: false).Build();

            var identifierSection = result.GetSection(nameof(IServerConfig.Identifier));
            if (string.IsNullOrEmpty(identifierSection.Value))
            {
                // The "D" format gives the hyphenated 36-character GUID. Saving it means the same
                // identifier is read on the next load.
                identifierSection.Value = Guid.NewGuid().ToString("D");
                try
                {
                    result.SaveServerConfig();
                }
                catch (Exception ex)
                {
                    // Any save failure, including a read-only file, makes Load fail and keeps the
                    // original exception as the inner one.
                    throw new InvalidOperationException("Не удалось обновить настройки сервера.", ex);
                }
            }

            Log.Information("Загружены настройки сервера из '{Path}'", ConfigurationFiles.ServerConfig.FullName);

            return result;
        }
    }
}
