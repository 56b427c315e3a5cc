using System.Net.Http.Headers;
using Welletec.Vertical.Loodsman;

namespace Welletec.Vertical.Web.Server;

/// <summary>
/// Фабрика клиентов Loodsman.
/// </summary>
internal static class LoodsmanClientFactory
{
    #region Методы

    /// <summary>
    /// Создаёт клиент Loodsman для текущего запроса.
    /// </summary>
    /// <param name="serviceProvider">Поставщик служб.</param>
    /// <returns>
    /// Клиент Loodsman.
    /// </returns>
    public static LoodsmanClient Create(IServiceProvider serviceProvider)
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
        
        // Получаем адрес доступа к Лоцману
        var productUri = productsKit.GetProductWebServer(Globals.LoodsmanId);

        // Если определить адрес доступа к Лоцману не удалось
        if (String.IsNullOrEmpty(productUri))
            // Выбрасываем исключение
            throw new InvalidOperationException(Resources.FailedToDetermineLoodsmanLocation);
        
        // Получаем данные авторизации
        var authorization = httpContextAccessor.HttpContext.GetAuthorization();

        // Получаем доступную базу данных Лоцмана
        var database = httpContextAccessor.HttpContext.GetDatabaseName();
        
        // Создаём и возвращаем клиент
        return new LoodsmanClient(new HttpClient(Globals.RequestClientsHandler, disposeHandler: false)
        {
            DefaultRequestHeaders =
            {
                { Globals.CommonAuthHeader, authorization },
                { Globals.LoodsmanDatabaseHeader, database }
            },
            BaseAddress = new Uri(productUri)
        });
    }
    
    #endregion
}
