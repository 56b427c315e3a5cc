/*
 * Resolves the server settings file once: the file under the Globals.GetCodPath directory if it
 * exists, otherwise the same name relative to the working directory.
 */
namespace Welletec.Vertical.Web.Server.Configuration
{
    /// <summary>
    /// Внутреннее представление файлов конфигурации.
    /// </summary>
    internal static class ConfigurationFiles
    {
        private static FileInfo? _ServerConfig;
        
        /// <summary>
        /// Файл настроек сервера.
        /// </summary>
        public static FileInfo ServerConfig
        {
            get
            {
                if (_ServerConfig is not null)
                {
                    return _ServerConfig;
                }

                var ServerConfigPath = Path.Combine(Globals.GetCodPath(), "Welletec.Vertical.Web.Server.config");

                // This choice is made only on first access; if neither file exists, the relative
                // path is still cached, and callers check Exists.
                _ServerConfig = new(File.Exists(ServerConfigPath) ? ServerConfigPath : "./Welletec.Vertical.Web.Server.config");
                return _ServerConfig;
            }
        }
    }
}
