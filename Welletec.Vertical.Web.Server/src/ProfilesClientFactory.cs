using System.Net.Http.Headers;
using Welletec.Common;
using Welletec.Common.Web.Client;
using Welletec.Vertical.Web.Server.Configuration;

namespace Welletec.Vertical.Web.Server;

/// <summary>
/// Фабрика клиентов сервиса пользовательских параметров.
/// </summary>
internal static class ProfilesClientFactory
{
    #region Методы
    
    /// <summary>
    /// Создаёт клиент сервиса пользовательских параметров для текущего запроса.
    /// </summary>
    /// <param name="serviceProvider">Поставщик служб.</param>
    /// <returns>
    /// Клиент сервиса пользовательских параметров.
    /// </returns>
    public static ProfilesClient Create(IServiceProvider serviceProvider)
    {
        // Получаем текущие параметры сервера
        var serverConfig = serviceProvider.GetService<IServerConfig>();

        // Если получить параметры не удалось
        if (serverConfig == null)
            // Выбрасываем исключение
            throw new InvalidOperationException(Resources.FailedToGetServerParameters);

        // Получаем данные текущего запроса
        var httpContextAccessor = serviceProvider.GetService<IHttpContextAccessor>();

        // Если контекст получить не удалось
        if (httpContextAccessor?.HttpContext == null)
            // Выбрасываем исключение
            throw new InvalidOperationException(Resources.FailedToGetHttpContext);

        // Создаём экземпляр клиента HTTP
        var httpClient = new HttpClient(Globals.RequestClientsHandler, disposeHandler: false);
            
        // Задаём адрес обращения
        httpClient.BaseAddress = new Uri(serverConfig.CommonServer.RemoteAddress);
        
        // Получаем данные авторизации
        var authorization = httpContextAccessor.HttpContext.GetAuthorization();

        // Если есть данные авторизации
        if (!String.IsNullOrEmpty(authorization))
            // Задаём в клиенте заголовок данных авторизации
            httpClient.DefaultRequestHeaders.Add(Globals.CommonAuthHeader, authorization);
        
        // Создаём и возвращаем клиент
        return new ProfilesClient(httpClient);
    }
    
    #endregion
}
