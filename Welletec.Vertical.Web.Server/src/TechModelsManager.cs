using Microsoft.Extensions.Caching.Memory;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Welletec.Vertical.Web;
using Microsoft.Extensions.Logging;
using Welletec.Vertical.Core;
using Welletec.Vertical.Core.Implementations;
using Welletec.Vertical.Core.DataModels;
using Welletec.Common.Web.Profiles;
using Welletec.Vertical;
using Welletec.Common;
using Welletec.Common.Web;
using Welletec.Common.Web.Client;
using Welletec.Common.Web.DataModels;

namespace Welletec.Vertical.Web.Server
{
  /// <summary>
  /// Менеджер моделей технологических данных
  /// </summary>
  internal class TechModelsManager
  {
    /// <summary>
    /// Профили продукта
    /// </summary>
    private readonly ProfilesClient _ProfilesClient;

    /// <summary>
    /// Система кеширования
    /// </summary>
    private readonly IMemoryCache _Cache;

    private readonly ILogger<TechModelsManager> _Logger;

    public TechModelsManager(
      ProfilesClient profilesClient,
      IMemoryCache cache,
      ILogger<TechModelsManager> logger)
    {
      _ProfilesClient = profilesClient;
      _Cache = cache;
      _Logger = logger;
    }

    /// <summary>
    /// Получение модели технологических данных
    /// </summary>
    /// <param name="database">Имя базы данных</param>
    /// <param name="cancellationToken">Токен отмены запроса</param>
    /// <returns>Задача на получение модели технологических данных. Если данные отсутствуют или не могут быть десереализованы, вернется null.</returns>
    public async Task<ITechModel> GetAsync(string database, CancellationToken cancellationToken)
    {
      // The key is per database name only, so every caller for the same database shares one cached
      // model regardless of profile user.
      string cacheKey = GetCacheKey(database);

      // Если модель данных есть в кеше, то возвращаем ее
      if (_Cache.TryGetValue(cacheKey, out ITechModel cacheModel) && cacheModel != null)
        return cacheModel;

      TechModelDto model = await LoadAsync(database, cancellationToken);

      // Any failure in LoadAsync (no profile, no parameter, empty or unreadable bytes) arrives
      // here as null and nothing is cached.
      if (model == null)
        return null;

      ITechModel techModel = TechModelFactory.Load(model);

      // Кешируем
      _Cache.Set(cacheKey, techModel);

      return techModel;

    }

    /// <summary>
    /// Добавление модели технологических данных
    /// </summary>
    /// <param name="database">Имя базы данных</param>
    /// <param name="data">Данные модели технологических данных</param>
    /// <param name="cancellationToken">Токен отмены запроса</param>
    /// <returns>Задача на добавление модели технологических данных.</returns>
    public async Task<ITechModel> AddAsync(string database, TechModelDto data, CancellationToken cancellationToken)
    {
      // The model is built before saving, so a DTO the factory cannot load throws before anything
      // is written to the profile.
      ITechModel model = TechModelFactory.Load(data);

      // SaveAsync logs and rethrows a failed profile write, so in that case the model is neither
      // cached nor returned.
      await SaveAsync(database, data, cancellationToken);

      // Кешируем
      _Cache.Set(GetCacheKey(database), model);

      return model;
    }

    /// <summary>
    /// Сформировать ключ кеширования для модели технологических данных
    /// </summary>
    /// <param name="database">Имя БД</param>
    /// <returns>Ключ кеширования</returns>
    private static string GetCacheKey(string database)
    {
      // For example, database "Main" gives the key "Model:Main".
      return $"Model:{database}";
    }

    /// <summary>
    /// Загрузка данных модели технологических данных
    /// </summary>
    /// <param name="databaseName">Имя БД</param>
    /// <param name="cancellationToken">Токен отмены</param>
    /// <returns>Данные модели технологических данных</returns>
    private async Task<TechModelDto> LoadAsync(string databaseName, CancellationToken cancellationToken)
    {
      // A null user opens the shared product profile, not a per-user one.
      Profile profile = await Profile.OpenAsync(_ProfilesClient, VerticalEnvironment.ApplicationId, null, cancellationToken);
      if (profile == null)
      {
        _Logger.LogError("Не удалось открыть профиль продукта");
        return null;
      }

      // The model is read from the path database / Models / Default, the same path SaveAsync
      // writes.
      ProfileParameter parameter = await profile.GetParameterAsync(new List<string> { databaseName, "Models", "Default" }, cancellationToken);
      if (parameter == null)
      {
        _Logger.LogError("Отсутствует параметр профиля с данными модели технологических данных");
        return null;
      }

      try
      {
        byte[] data = parameter.GetValueAs<byte[]>();
        // An empty byte array is reported separately from a deserialization failure; both end as
        // null.
        if (data.Length == 0)
        {
          _Logger.LogError("Не заполнен параметр профиля с данными модели технологических данных");
          return null;
        }

        return TechModelBinarySerializer.Deserialize(data);
      }
      catch (Exception exception)
      {
        _Logger.LogError(exception, "Не удалось прочитать данные модели технологических данных");
        return null;
      }
    }

    /// <summary>
    /// Запись данных модели технологических данных
    /// </summary>
    /// <param name="databaseName">Имя БД</param>
    /// <param name="model">Данные модели технологических данных</param>
    /// <param name="cancellationToken">Токен отмены</param>
    private async Task SaveAsync(string databaseName, TechModelDto model, CancellationToken cancellationToken)
    {
      Profile profile = await Profile.OpenAsync(_ProfilesClient, VerticalEnvironment.ApplicationId, null, cancellationToken);
      if (profile == null)
      {
        _Logger.LogError("Не удалось открыть профиль продукта");
        return;
      }

      // The descriptor is only used if EnsureParameterAsync has to create the parameter; the real
      // value is written on the next step.
      ProfileParameterDto parameterDto = new() { Name = "Default", Value = string.Empty, ValueType = ProfileParameterValueType.Binary };
      try
      {
        ProfileParameter parameter = await profile.EnsureParameterAsync(new List<string> { databaseName, "Models" }, parameterDto, cancellationToken);
        await parameter.SetValueAsync(TechModelBinarySerializer.Serialize(model), cancellationToken);
      }
      catch (Exception exception)
      {
        _Logger.LogError(exception, "Не удалось записать данные модели технологических данных в профиль");
        throw;
      }
    }
  }
}
