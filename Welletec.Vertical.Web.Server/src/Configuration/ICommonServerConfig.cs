namespace Welletec.Vertical.Web.Server.Configuration
{
    /// <summary>
    /// Параметры подключения для клиентских приложений.
    /// </summary>
    internal interface ICommonServerConfig
    {
        /// <summary>
        /// Адрес сервера для обращений из клиентских приложений Вертикали.
        /// </summary>
        string RemoteAddress { get; }

        /// <summary>
        /// Адрес сервера во внутреннем контуре кластера.
        /// </summary>
        string LocalAddress { get; }
    }
}
