using Microsoft.Extensions.Configuration;
using System;
using System.Net.Http;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Welletec.Vertical.Core;
using Welletec.Common.Web;
using Welletec.Common.Web.DataModels;
using System.Linq;
using Welletec.Measurements;

namespace Welletec.Vertical.Web.Server
{
  /// <summary>
  /// Менеджер справочника единиц измерений
  /// </summary>
  internal class UnitsDirectoryManager
  {
    /// <summary>
    /// Фабрика клиентов для внешнего веб-сервера
    /// </summary>
    private readonly IHttpClientFactory _HttpClientFactory;

    /// <summary>
    /// Конфигурация приложения
    /// </summary>
    private readonly IConfiguration _Configuration;

    /// <summary>
    /// Менеджер лицензий
    /// </summary>
    private readonly ProductsKitsManager _ProductsKitsManager;

    private readonly ILogger<UnitsDirectoryManager> _Logger;

    public UnitsDirectoryManager(
      IConfiguration configuration,
      ProductsKitsManager productsKitsManager,
      IHttpClientFactory httpClientFactory,
      ILogger<UnitsDirectoryManager> logger)
    {
      _Configuration = configuration;
      _ProductsKitsManager = productsKitsManager ?? throw new ArgumentNullException(nameof(productsKitsManager));
      _HttpClientFactory = httpClientFactory;
      _Logger = logger ?? throw new ArgumentNullException(nameof(logger));
    }

    /// <summary>
    /// Инициализация менеджера (загрузка данных с вебсервера Полинома)
    /// </summary>
    /// <param name="cancellationToken">Объект для отмены запроса по таймауту</param>
    /// <returns>Задача на инициализацию</returns>
    public async Task InitializeAsync(CancellationToken cancellationToken)
    {
      // Stays empty unless a server answers successfully; the finally block initializes the
      // directory with whatever it holds.
      string responseBody = string.Empty;

      try
      {
        HttpClient httpClient = _HttpClientFactory.CreateClient();
        // На сервер Полинома можем отправлять запрос только в том случае, если:
        // 1) На сервере есть набор с продуктами ВЕРТИКАЛЬ и ПОЛИНОМ
        // 2) В конфигурации ВЕРТИКАЛЬ прописан идентификатор сервера Полинома
        // 3) У сервера Полинома есть хотя бы 1 web сервер для клиентов и заполнена конфигурация базы данных
        ProductsKit[] availableProductsKits = _ProductsKitsManager.GetProductsKits() ?? Array.Empty<ProductsKit>();
        availableProductsKits = availableProductsKits.Where(item =>
        {
          // Если сервера ВЕРТИКАЛЬ нет вообще или по какой то причине его идентификатор NULL, то набор отбрасываем
          ProductsKitProductDto vertical = item.GetProduct(Globals.VerticalId);
          if (vertical == null || vertical.Server == null)
            return false;
          // Сверяем идентификатор прописанный в конфигурации
          string serverIdentifier = _Configuration.GetValue("identifier", string.Empty);
          if (serverIdentifier == string.Empty || serverIdentifier != vertical.Server.Identifier)
            return false;
          // Данные сервера Полинома, если не заполнят, то набор продуктов отбрасываем
          ProductsKitProductDto polynom = item.GetProduct(Globals.PolynomId);
          if (polynom == null || polynom.Server == null || polynom.Database == null)
            return false;
          if (polynom.Server.RemoteAddress == string.Empty || polynom.Database.Configuration == string.Empty)
            return false;

          return true;
        }).ToArray();
        // No kit qualified; returning still runs the finally block, so the directory is
        // initialized with an empty string.
        if (availableProductsKits.Length == 0)
        {
          _Logger.LogError("Не удалось инициализировать менеджер единиц измерения - отсутствуют возможные источники данных");
          return;
        }

        foreach (ProductsKit item in availableProductsKits)
        {
          // Адрес внешнего веб-сервера
          string address = item.GetProductWebServer(Globals.PolynomId);
          ProductDatabaseDto storageInfo = item.GetProductDatabaseInfo(Globals.PolynomId);
          try
          {
            if (!string.IsNullOrEmpty(address))
            {
              address = address.TrimEnd('/');
              var requestData = new { StorageConfiguration = storageInfo?.Configuration };

              using StringContent requestContent = new(JsonSerializer.Serialize(requestData));
              requestContent.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/json");

              // Выполнение запроса к внешнему серверу
              using HttpResponseMessage response = await httpClient.PostAsync(new Uri(address + "/api/v1/measure/get-all"), requestContent, cancellationToken);

              // Обработка ответа
              if (!response.IsSuccessStatusCode)
              {
                string responseContent = await response.Content.ReadAsStringAsync(cancellationToken);
                _Logger.LogError("Не удалось получить список единиц измерения из {Address} для {Storage}.{NewLine}{Content}", address, storageInfo?.Configuration, Environment.NewLine, responseContent);
                // A failed server is logged and the next kit is tried.
                continue;
              }
              else
              {
                responseBody = await response.Content.ReadAsStringAsync(cancellationToken);
                // The first successful response wins; later kits are not queried.
                break;
              }
            }
          }
          catch (Exception exception) when (!cancellationToken.IsCancellationRequested)
          {
            _Logger.LogError(exception, "Не удалось получить список единиц измерения из {Address}", address);
          }
        }
      }
      catch (Exception exception)
      {
        _Logger.LogError(exception, "Не удалось инициализировать менеджер единиц измерения");
      }
      finally
      {
        // Runs on success, failure and cancellation alike, so the units directory is always
        // initialized, possibly with an empty body.
        UnitsDirectory.Initialize(responseBody);
      }
    }
  }
}
