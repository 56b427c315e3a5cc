using System.Net.Http.Headers;
using Welletec.Vertical.Core.Loodsman;
using Welletec.Vertical.Polynom;
using Resources = Welletec.Vertical.Web.Server.Resources;

namespace Welletec.Vertical.Web.Server;

/// <summary>
/// Фабрика клиентов Полинома.
/// </summary>
internal static class PolynomClientFactory
{
    #region Методы

    /// <summary>
    /// Создаёт клиент Полинома для текущего запроса.
    /// </summary>
    /// <param name="serviceProvider">Поставщик служб.</param>
    /// <returns>
    /// Клиент Полинома.
    /// </returns>
    public static PolynomClient? Create(IServiceProvider serviceProvider)
    {
        // Получаем текущие наборов стенда
        var kitsManager = serviceProvider.GetService<ProductsKitsManager>();

        // Если получить менеджер не удалось
        if (kitsManager == null)
            // Выбрасываем исключение
            throw new InvalidOperationException(Resources.FailedToGetComplexParameters);

        // Получаем данные текущего запроса
        var httpContextAccessor = serviceProvider.GetService<IHttpContextAccessor>();

        // Если контекст получить не удалось
        if (httpContextAccessor?.HttpContext == null)
            // Выбрасываем исключение
            throw new InvalidOperationException(Resources.FailedToGetHttpContext);

        // Получаем идентификатор выбранного стенда из заголовка запроса
        var kitId = httpContextAccessor.HttpContext!.GetProductsKitId();

        // Если получить идентификатор не удалось
        if (kitId == null)
            // Выбрасываем исключение
            throw new InvalidOperationException(Resources.FailedToDetermineProductsKit);

        // Получаем данные выбранного стенда
        var productsKit = kitsManager.GetProductsKit(kitId.Value);

        // Если получить данные не удалось
        if (productsKit == null)
            // Выбрасываем исключение
            throw new InvalidOperationException(Resources.FailedToDetermineProductsKit);

        // Получаем адрес доступа к Полиному
        var productUri = productsKit.GetProductWebServer(Globals.PolynomId);

        // Если Полином не задействован
        if (String.IsNullOrEmpty(productUri))
            // Возвращаем пустую ссылку
            return null;

        // Получаем данные авторизации
        var authorization = httpContextAccessor.HttpContext.GetAuthorization();
         
        // Создаём и возвращаем клиент
        return new PolynomClient(new HttpClient(Globals.RequestClientsHandler, disposeHandler: false)
        {
            DefaultRequestHeaders =
            {
                { Globals.CommonAuthHeader, authorization }
            },
            BaseAddress = new Uri(productUri)
        });
    }
    
    #endregion
}
