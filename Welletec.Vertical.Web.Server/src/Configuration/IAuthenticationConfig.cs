namespace Welletec.Vertical.Web.Server.Configuration
{
    /// <summary>
    /// Настройки аутентификации сервера.
    /// </summary>
    internal interface IAuthenticationConfig
    {
        /// <summary>
        /// Путь к файлу с открытым ключом сервера.
        /// </summary>
        string PublicKeyPath { get; }
    }
}
