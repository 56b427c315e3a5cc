namespace Welletec.Vertical.Web.Server.Configuration
{
    /// <summary>
    /// Настройки сервера.
    /// </summary>
    internal interface IServerConfig
    {
        /// <summary>
        /// Идентификатор сервера.
        /// </summary>
        string Identifier { get; }

        /// <summary>
        /// Параметры подключения для клиентских приложений.
        /// </summary>
        ICommonServerConfig CommonServer { get; }

        /// <summary>
        /// Настройки аутентификации сервера.
        /// </summary>
        IAuthenticationConfig Authentication { get; }
    }
}
