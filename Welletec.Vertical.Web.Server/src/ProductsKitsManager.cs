using System.Net.Http.Json;
using Welletec.Common.Web.DataModels;
using Welletec.Vertical.Web.Server.Configuration.DataModels;

namespace Welletec.Vertical.Web.Server;

/// <summary>
/// Менеджер наборов стендов.
/// </summary>
/// <param name="configuration">Параметры конфигурации.</param>
/// <param name="httpClientFactory">Фабрика клиентов HTTP.</param>
/// <param name="logger">Интерфейс журналирования.</param>
internal class ProductsKitsManager(IConfiguration configuration, IHttpClientFactory httpClientFactory, ILogger<ProductsKitsManager> logger)
{
    #region Поля
    
    /// <summary>
    /// Задача по обновлению данных.
    /// </summary>
    private Task? _UpdateTask;

    /// <summary>
    /// Данные наборов стендов.
    /// </summary>
    private ProductsKitsData _Data = new ProductsKitsData();

    #endregion
    
    #region Методы

    /// <summary>
    /// Выполняет инициализацию менеджера.
    /// </summary>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    public async Task InitializeAsync(CancellationToken cancellationToken = default)
    {
        // Failure is logged and swallowed so host start-up continues; _Data then keeps its empty
        // default with a Timestamp of MinValue, so the first UpdateAsync call with any later
        // timestamp triggers a reload.
        try
        {
            // Загружаем данные
            _Data = await LoadAsync(cancellationToken);
            // Записываем данные в журнал
            logger.LogInformation("Получен текущий набор комплектов продуктов");
        }
        catch (Exception ex)
        {
            // Записываем ошибку в журнал
            logger.LogError(ex, "Не удалось получить текущий набор комплектов продуктов");
        }
    }
    
    /// <summary>
    /// Выполняет обновление данных, если они устарели.
    /// </summary>
    /// <param name="timestamp">Текущая временная метка.</param>
    public Task UpdateAsync(DateTimeOffset timestamp) 
    {
        // Если данные свежие
        if (_Data.Timestamp >= timestamp)
            // Выходим
            return Task.CompletedTask;

        // Проверяем, есть ли выполняемая задача обновления
        var updateTask = _UpdateTask;
        
        // Если задача обновления есть
        if (updateTask != null)
            // Продолжаем её выполнять
            return updateTask;

        // Формируем задачу обновления
        updateTask = LoadAsync()
            .ContinueWith(result =>
            {
                // Если получить данные не удалось
                if (result.IsFaulted || result.Result == null)
                {
                    // Записываем ошибку в журнал
                    logger.LogError(result.Exception, "Не удалось обновить текущий набор комплектов продуктов");
                    
                    // Очищаем задачу обновления
                    _UpdateTask = null;
                    
                    // Выходим
                    return;
                }

                // Сохраняем данные
                Interlocked.Exchange(ref _Data, result.Result);
                
                // Очищаем задачу обновления
                _UpdateTask = null;
                
                // Записываем данные в журнал
                logger.LogInformation("Обновлён текущий набор комплектов продуктов");
            });
        
        // Записываем в поле
        _UpdateTask = updateTask;

        // Очищаем поле после завершения задачи, если оно всё ещё указывает на неё
        _ = updateTask.ContinueWith(completed => Interlocked.CompareExchange(ref _UpdateTask, null, completed));

        // Concurrent callers that arrive while a load is running get the same task, so only one
        // snapshot request is in flight; the check and assignment of _UpdateTask are not atomic,
        // so two callers racing past the null check can each start a load. The continuation never
        // throws: a failed load is logged, the old data is kept and the field is cleared so the
        // next stale call retries.
        return updateTask;
    }

    /// <summary>
    /// Выполняет возвращение текущего списка наборов стендов.
    /// </summary>
    /// <returns>
    /// Список наборов стендов.
    /// </returns>
    public ProductsKit[] GetProductsKits()
    {
        // Copies the values into a new array taken from one _Data reference, so a concurrent swap
        // of _Data cannot change the result while callers iterate it.
        return [.. _Data.ProductsKits.Values];
    }

    /// <summary>
    /// Выполняет возвращение набора стендов с заданным идентификатором.
    /// </summary>
    /// <param name="kitId">Идентификатор набора стендов.</param>
    /// <returns>
    /// Набор стендов.
    /// </returns>
    public ProductsKit? GetProductsKit(Guid kitId) 
    {
        // Reads whichever snapshot _Data holds at the moment; an unknown id returns null, which
        // the client factories turn into an InvalidOperationException.
        return _Data.ProductsKits.TryGetValue(kitId, out var kit) 
            ? kit 
            : null;
    }
    
    #endregion

    #region Вспомогательные методы

    /// <summary>
    /// Загружает набор стендов и возвращает его ответ.
    /// </summary>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    /// <returns>
    /// Данные наборов стендов.
    /// </returns>
    private async Task<ProductsKitsData> LoadAsync(CancellationToken cancellationToken = default)
    {
        // Получаем параметры сервера
        var commonServer = configuration.GetSection("CommonServer").Get<CommonServerConfig>();

        // Если параметры пустые
        if (commonServer == null)
            // Выбрасываем исключение
            throw new InvalidOperationException("Не удалось прочитать настройки общего сервера.");

        // Если адрес не задан
        if (String.IsNullOrEmpty(commonServer.RemoteAddress))
            // Выбрасываем исключение
            throw new InvalidOperationException("Не задан адрес Общего сервиса аутентификации.");
        
        // Создаём клиент
        var client = httpClientFactory.CreateClient();

        // Задаём адрес
        client.BaseAddress = new Uri(commonServer.RemoteAddress);
        
        // Получаем ответ сервера
        using var response = await client.PostAsync("/api/products-kits/get-snapshot", null, cancellationToken);
        
        // Если данные не получили
        if (!response.IsSuccessStatusCode)
        {
            // The response body is read only to put the server's error text into the exception
            // message; the caller logs it.
            var errorDescription = await response.Content.ReadAsStringAsync(cancellationToken);
            
            // Выбрасываем исключение
            throw new InvalidOperationException(
                $"Не удалось получить список комплектов продуктов.{Environment.NewLine}{errorDescription}");
        }
        
        // Получаем данные
        var data = await response.Content.ReadFromJsonAsync<ProductsKitsSnapshotDto>(cancellationToken) ??
                   new ProductsKitsSnapshotDto();

        // Определяем временную метку
        var timestamp = DateTimeOffset.MinValue;

        // Если временная метка задана и получилось её преобразовать
        if (!String.IsNullOrEmpty(data.Timestamp) && Int64.TryParse(data.Timestamp, out var longTimestamp))
            // Преобразуем метку
            timestamp = DateTimeOffset.FromUnixTimeMilliseconds(longTimestamp);

        // Извлекаем и возвращаем данные
        return new ProductsKitsData()
        {
            Timestamp = timestamp,
            ProductsKits = data.ProductsKits
                .Select(item => new ProductsKit(item))
                .ToDictionary(item => item.Id, item => item)
        };
    }
    
    #endregion
    
    #region Вложенные типы

    /// <summary>
    /// Данные наборов стендов.
    /// </summary>
    private sealed record ProductsKitsData
    {
        #region Свойства
        
        /// <summary>
        /// Временная метка последнего обновления.
        /// </summary>
        public DateTimeOffset Timestamp { get; init; } = DateTimeOffset.MinValue;

        /// <summary>
        /// Наборы стендов.
        /// </summary>
        public Dictionary<Guid, ProductsKit> ProductsKits { get; init; } = new Dictionary<Guid, ProductsKit>();
        
        #endregion
    }

    #endregion
}
