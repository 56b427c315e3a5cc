/*
 * Serves HTTP endpoints under /api/configuration that read and write application-wide and per-user
 * settings kept in a hierarchical profile reached through the profiles client. Every action takes
 * the database name from the request context and uses it as the first path segment of each profile
 * lookup, so every database has its own settings subtree. Reads open the profile, walk named child
 * nodes and their parameters, convert them to DTOs with the private reader methods, and assemble a
 * JSON object as text by string interpolation. Writes parse the posted JSON text and either pass
 * it to the settings manager or write each section of the user profile in a fixed sequence. A
 * successful global save is followed by a change message to clients. Recent technologies are
 * stored as child nodes named 0, 1, 2 and so on, and are read back in that numeric order.
 */
using System.Text.Json;
using System.Text.Json.Nodes;

using Welletec.Common.Web;
using Welletec.Common.Web.Client;
using Welletec.Common.Web.DataModels;
using Welletec.Common.Web.Profiles;
using Welletec.Vertical.Core;
using Welletec.Vertical.Core.DataModels;

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Welletec.Vertical.Web.Server
{
  /// <summary>
  /// Действия, связанные с конфигурацией приложения.
  /// </summary>
  [Route("/api/configuration")]
  [ApiController]
  class ConfigurationController : ControllerBase
  {
    /// <summary>
    /// Opens profiles. The global read passes no user id, and the user endpoints pass the caller's
    /// id, so this one client serves both scopes.
    /// </summary>
    private readonly ProfilesClient _ProfilesClient;
    /// <summary>
    /// Handles the saves this class does not write itself: the whole global settings object, the
    /// presentation models endpoint, and the presentation model and tree configuration subtrees
    /// during a user settings update.
    /// </summary>
    private readonly TechSettingsManager _SettingsManager;
    /// <summary>
    /// Used only after a global settings save has completed without an exception, to send a change
    /// message tagged with the database name.
    /// </summary>
    private readonly ClientsNotificationService _MessageService;
    private readonly ILogger<ConfigurationController> _Logger;

    #region Конструкторы

    /// <summary>
    /// Создаёт экземпляр класса <see cref="ConfigurationController"/>.
    /// </summary>
    /// <param name="profilesClient">Клиент профиля</param>
    /// <param name="messageService">Сервис сообщений</param>
    /// <param name="logger">Логгер</param>
    /// <param name="settingsManager">Менеджер настроек</param>
    public ConfigurationController(ProfilesClient profilesClient, ClientsNotificationService messageService,
                                   ILogger<ConfigurationController> logger, TechSettingsManager settingsManager)
    {
      _ProfilesClient = profilesClient;
      _MessageService = messageService;
      _Logger = logger;
      _SettingsManager = settingsManager;
    }

    #endregion

    #region Публичные методы

    /// <summary>
    /// Получить параметры приложения.
    /// </summary>
    /// <returns>Параметры приложения</returns>
    /// <response code="200">Параметры приложения прочитаны</response>
    /// <response code="404">Профиль приложения не найден в профиле управления приложениями</response>
    [HttpPost("global/settings/get-all")]
    [Consumes("application/json")]
    [Produces("text/plain")]
    [ProducesResponseType(StatusCodes.Status200OK)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status404NotFound)]
    [Authorize]
    public async Task<ActionResult<string>> GetGlobalSettings(CancellationToken cancellationToken)
    {
      // Prefixes every profile path below. For example, component definitions are read from the
      // path [databaseName, "Components", "Default"], so two databases never share these values.
      var databaseName = HttpContext.GetDatabaseName();

      // Opens the profile with a null user id, in contrast to the user endpoints, which pass
      // HttpContext.GetUserId() at this position.
      var profile = await Profile.OpenAsync(_ProfilesClient, VerticalEnvironment.ApplicationId,
                                            null, cancellationToken);
      // Without a profile nothing below can be read, so the request ends at once with a logged
      // error and a 404.
      if (profile == null)
      {
        _Logger.LogError("Не удалось получить профиль продукта");
        return Problem(Resources.FailedToGetGlobalSettings, null, StatusCodes.Status404NotFound);
      }

      // Считываем компоненты
      var componentDefinitionsParameter = await profile.GetParameterAsync(new List<string>() { databaseName,
                                                                                               "Components",
                                                                                               "Default" },
                                                                          cancellationToken);
      // Component definitions are required by this endpoint. A missing parameter ends the request
      // with 404 instead of returning a partial object.
      if (componentDefinitionsParameter == null)
      {
        _Logger.LogError("Не удалось получить описание настроек из профиля");
        return Problem(Resources.FailedToGetDefaultSettings, null, StatusCodes.Status404NotFound);
      }

      string componentsDefinitions;
      try
      {
        // The value is kept as text and later placed into the response unchanged, without
        // serialization, so the stored value must already be JSON for the combined response to be
        // valid JSON.
        componentsDefinitions = componentDefinitionsParameter.GetValueAs<string>();
      }
      catch (Exception ex)
      {
        // A failed conversion of the parameter value is logged with its exception and reported as
        // 404, the same status as a missing parameter.
        _Logger.LogError(ex, "Не удалось прочитать описание компонентов ВЕРТИКАЛЬ из профиля");
        return Problem(Resources.FailedToReadGlobalSettings, null, StatusCodes.Status404NotFound);
      }

      // Считываем модели представления
      var presentationModelsNode = await profile.GetNodeAsync(new List<string>() { databaseName, "PresentationModels" },
                                                              cancellationToken);
      // Presentation models are also required here. Tree configurations further down may be absent
      // without failing the request.
      if (presentationModelsNode == null)
      {
        _Logger.LogError("Не удалось прочитать описание моделей представления ВЕРТИКАЛЬ из профиля");
        return Problem(Resources.FailedToGetDefaultPresentationModels, null, StatusCodes.Status404NotFound);
      }

      List<PresentationModelDto> presentationModels;
      try
      {
        // An exception from the reader fails the whole request, for example malformed JSON in one
        // model's Items parameter. A child node that only lacks a required parameter is skipped
        // inside the reader and causes no error.
        presentationModels = await ReadPresentationModels(presentationModelsNode, cancellationToken);
      }
      catch (Exception ex)
      {
        _Logger.LogError(ex, "Не удалось прочитать описание моделей представления Вертикали из профиля");
        return Problem(Resources.FailedToReadPresentationModels, null, StatusCodes.Status404NotFound);
      }

      // Считываем конфигурации дерева таблиц
      var treeConfigurations = new List<TreeConfigurationDto>();
      var treeConfigurationsNode = await profile.GetNodeAsync(new List<string>() { databaseName, "TreeConfigurations" },
                                                              cancellationToken);
      // When the TreeConfigurations node is absent, the response carries an empty array. Only a
      // failure while reading an existing node ends the request, with a 404.
      if (treeConfigurationsNode != null)
      {
        try
        {
          treeConfigurations = await ReadTreeConfigurations(treeConfigurationsNode, cancellationToken);
        }
        catch (Exception ex)
        {
          _Logger.LogError(ex, "Не удалось прочитать конфигурации дерева таблицы Вертикали из профиля");
          return Problem(Resources.FailedToReadVerticalGlobalSettings, null, StatusCodes.Status404NotFound);
        }
      }

      // Формируем результат
      var result = $@"{{
                      ""componentsDefinitions"": {componentsDefinitions},
                      ""presentationModels"": {JsonSerializer.Serialize(presentationModels)},
                      ""treeConfigurations"": {JsonSerializer.Serialize(treeConfigurations)},
                      ""version"": ""10.1.2.3""
                    }}";

      // The result is built by interpolation. The componentsDefinitions text goes in as is. The
      // two lists are serialized with default serializer options, so their properties appear under
      // their .NET names such as "Id" and "DisplayName". The version field is a fixed literal. The
      // whole JSON object is returned as text/plain.
      return Ok(result);
    }

    /// <summary>
    /// Сохранить параметры приложения.
    /// </summary>
    /// <param name="data">Параметры приложения</param>
    /// <returns><see langword="null"/></returns>
    /// <response code="204">Параметры приложения сохранены</response>
    /// <response code="400">Неверный формат данных настроек</response>
    /// <response code="403">Пользователь не является администратором</response>
    /// <response code="500">Не удалось сохранить параметры приложения</response>
    [HttpPost("global/settings/update")]
    [Consumes("text/plain")]
    [Produces("application/json")]
    [ProducesResponseType(StatusCodes.Status204NoContent)]
    [Authorize]
    [AuthorizeAdmin]
    public async Task<ActionResult> UpdateGlobalSettings([FromBody] string data, CancellationToken cancellationToken)
    {
      // Passed both to the settings manager and to the change message, so the save and the
      // notification name the same database.
      var databaseName = HttpContext.GetDatabaseName();

      // The body arrives as plain text. JsonNode.Parse returns null when that text is the JSON
      // literal null, and that case is answered with 400.
      var jsonNode = JsonNode.Parse(data);
      if (jsonNode == null)
      {
        return Problem(Resources.FailedToParseApplicationSettings, null, StatusCodes.Status400BadRequest);
      }

      try
      {
        // Saving the global settings is left entirely to the settings manager. Any exception it
        // throws becomes a 500 whose detail is the exception message.
        await _SettingsManager.SaveSettingsAsync(jsonNode, databaseName, cancellationToken);
      }
      catch (Exception ex)
      {
        return Problem(ex.Message, null, StatusCodes.Status500InternalServerError);
      }

      // Отправляем сообщение на обновление параметров
      await _MessageService.SendMessage(new ServerMessageDto(null,
                                                             ServerMessageType.GlobalSettingsChanged,
                                                             databaseName),
                                        cancellationToken);

      // Clients are told about GlobalSettingsChanged only after the save returned without an
      // exception. Because the send is awaited before NoContent, an exception from it propagates
      // instead of producing the 204.
      return NoContent();
    }

    /// <summary>
    /// Получить параметры пользователя.
    /// </summary>
    /// <returns>Параметры пользователя</returns>
    /// <response code="200">Параметры пользователя прочитаны</response>
    /// <response code="404">Профиль приложения не найден в профиле управления приложениями</response>
    [HttpPost("user/settings/get-all")]
    [Consumes("application/json")]
    [Produces("text/plain")]
    [ProducesResponseType(StatusCodes.Status200OK)]
    [Authorize]
    public async Task<ActionResult<string>> GetUserSettings(CancellationToken cancellationToken)
    {
      // Same per-database scoping as the global read: each section below is looked up under this
      // name in the user's profile.
      var databaseName = HttpContext.GetDatabaseName();

      // Opens the caller's own profile by user id, so every value below comes from that user's
      // subtree and not from the global profile.
      var profile = await Profile.OpenAsync(_ProfilesClient, VerticalEnvironment.ApplicationId,
                                            HttpContext.GetUserId(), cancellationToken);
      // This is the only check in this method that ends the request before any section is read.
      // Sections that follow fall back to empty values instead.
      if (profile == null)
      {
        _Logger.LogError("Не удалось открыть профиль продукта");
        return Problem(Resources.FailedToGetUserSettings, null, StatusCodes.Status404NotFound);
      }

      // Считываем модели представления пользователя
      var presentationModels = new List<PresentationModelDto>();
      var presentationModelsNode = await profile.GetNodeAsync(new List<string>() { databaseName, "PresentationModels" },
                                                              cancellationToken);
      // A missing PresentationModels node is not an error. The list stays empty, and a read
      // failure is only logged, so the response still contains every field.
      if (presentationModelsNode != null)
      {
        try
        {
          presentationModels = await ReadPresentationModels(presentationModelsNode, cancellationToken);
        }
        catch (Exception ex)
        {
          _Logger.LogError(ex, "Не удалось прочитать описание моделей представления пользователя из профиля");
        }
      }

      // Считываем последние технологии
      var recentTechnologies = new List<RecentElementDto>();
      var recentTechnologiesNode = await profile.GetNodeAsync(new List<string>() { databaseName, "RecentTechnologies" },
                                                              cancellationToken);
      if (recentTechnologiesNode != null)
      {
        try
        {
          // Children come back ordered by their numeric names, as written by
          // WriteRecentTechnologies. A read failure leaves the list empty and only logs the
          // exception.
          recentTechnologies = await ReadRecentTechnologies(recentTechnologiesNode, cancellationToken);
        }
        catch (Exception ex)
        {
          _Logger.LogError(ex, "Не удалось прочитать описание последних технологий пользователя из профиля");
        }
      }

      // Считываем параметры
      var parameters = string.Empty;
      // Parameters are stored as one string parameter, not as a node. When it is absent or fails
      // to convert, the field stays an empty string.
      var parametersParameter = await profile.GetParameterAsync(new List<string>() { databaseName, "Parameters" }, cancellationToken);
      if (parametersParameter != null)
      {
        try
        {
          parameters = parametersParameter.GetValueAs<string>();
        }
        catch (Exception ex)
        {
          _Logger.LogError(ex, "Не удалось прочитать описание параметров пользователя из профиля");
        }
      }

      // Считываем базовую модель представления
      var defaultPresentationModel = string.Empty;
      // The default presentation model is a plain string parameter. Without it, the response
      // reports an empty string.
      var defaultPresentationModelParameter = await profile.GetParameterAsync(new List<string>()
                                                                              { databaseName,
                                                                                "DefaultPresentationModel" },
                                                                              cancellationToken);
      if (defaultPresentationModelParameter != null)
      {
        try
        {
          defaultPresentationModel = defaultPresentationModelParameter.GetValueAs<string>();
        }
        catch (Exception ex)
        {
          _Logger.LogError(ex, "Не удалось прочитать базовую модель представления пользователя из профиля");
        }
      }

      // Считываем конфигурации дерева таблицы Вертикали
      var treeConfigurations = new List<TreeConfigurationDto>();
      var treeConfigurationsNode = await profile.GetNodeAsync(new List<string>() { databaseName, "TreeConfigurations" },
                                                              cancellationToken);
      if (treeConfigurationsNode != null)
      {
        try
        {
          // Unlike the other user sections, a failure while reading existing tree configurations
          // ends the request with 404 and the same resource message as the global read.
          treeConfigurations = await ReadTreeConfigurations(treeConfigurationsNode, cancellationToken);
        }
        catch (Exception ex)
        {
          _Logger.LogError(ex, "Не удалось прочитать конфигурации дерева таблицы Вертикали пользователя из профиля");
          return Problem(Resources.FailedToReadVerticalGlobalSettings, null, StatusCodes.Status404NotFound);
        }
      }

      // Считываем базовую конфигурацию дерева таблицы Вертикали
      var defaultTreeConfiguration = string.Empty;
      var defaultTreeConfigurationParameter = await profile.GetParameterAsync(new List<string>()
                                                                              { databaseName,
                                                                                "DefaultTreeConfiguration" },
                                                                              cancellationToken);
      if (defaultTreeConfigurationParameter != null)
      {
        try
        {
          // When the default tree configuration cannot be converted, only a log entry is written,
          // and the field remains an empty string.
          defaultTreeConfiguration = defaultTreeConfigurationParameter.GetValueAs<string>();
        }
        catch (Exception ex)
        {
          _Logger.LogError(ex, "Не удалось прочитать базовую конфигурации дерева таблицы Вертикали из профиля");
        }
      }

      // Формируем результат
      var result = $@"{{
                  ""recentTechnologies"": {JsonSerializer.Serialize(recentTechnologies)},
                  ""presentationModels"": {JsonSerializer.Serialize(presentationModels)},
                  ""defaultPresentationModel"": ""{defaultPresentationModel}"",
                  ""parameters"": {JsonSerializer.Serialize(parameters)},
                  ""treeConfigurations"": {JsonSerializer.Serialize(treeConfigurations)},
                  ""defaultTreeConfiguration"": ""{defaultTreeConfiguration}""
                }}";

      // The three lists are serialized into JSON arrays. Parameters is serialized as a JSON
      // string, so a stored value {"a":1} is sent as "{\"a\":1}". The two default names are placed
      // between quotes exactly as stored.
      return Ok(result);
    }

    /// <summary>
    /// Сохранить параметры пользователя в профиль приложения.
    /// </summary>
    /// <param name="data">Параметры пользователя</param>
    /// <returns><see langword="null"/></returns>
    /// <response code="204">Параметры пользователя сохранены</response>
    /// <response code="400">Непарсибельный формат данных</response>
    /// <response code="500">Не удалось сохранить параметры</response>
    [HttpPost("user/settings/update")]
    [Consumes("text/plain")]
    [Produces("application/json")]
    [ProducesResponseType(StatusCodes.Status204NoContent)]
    [Authorize]
    public async Task<ActionResult> UpdateUserSettings([FromBody] string data, CancellationToken cancellationToken)
    {
      var databaseName = HttpContext.GetDatabaseName();
      // The caller's id selects the profile that receives every write below.
      var userId = HttpContext.GetUserId();

      // The body is raw text. Parsing happens before the profile is opened, so a body that is the
      // literal null is answered with 400 without touching the profile.
      var jsonNode = JsonNode.Parse(data);
      if (jsonNode == null)
      {
        return Problem(Resources.FailedToParseApplicationSettings, null, StatusCodes.Status400BadRequest);
      }
      // Every field is optional. An absent or null field becomes an empty array or an empty
      // string, and that empty value is still written. For example, a body of {} clears the recent
      // technologies and sets Parameters and both default names to empty strings.
      var technologies = jsonNode["recentTechnologies"]?.AsArray() ?? new JsonArray();
      var models = jsonNode["presentationModels"]?.AsArray() ?? new JsonArray();
      var defaultModel = jsonNode["defaultPresentationModel"]?.ToString() ?? string.Empty;
      // ToString on a JSON string value gives its content without quotes. On an object or array it
      // gives the JSON text, so either form of "parameters" ends up stored as a single string.
      var parameters = jsonNode["parameters"]?.ToString() ?? string.Empty;
      var treeConfigurations = jsonNode["treeConfigurations"]?.AsArray() ?? new JsonArray();
      var defaultTreeConfiguration = jsonNode["defaultTreeConfiguration"]?.ToString() ?? string.Empty;

      // A missing profile is reported here as 500, whereas the read endpoints report it as 404.
      var profile = await Profile.OpenAsync(_ProfilesClient, VerticalEnvironment.ApplicationId, userId, cancellationToken);
      if (profile == null)
      {
        _Logger.LogError("Не удалось открыть профиль продукта");
        return Problem(Resources.FailedToWriteVerticalUserSettings, null, StatusCodes.Status500InternalServerError);
      }

      // Every section below is written beneath this database node. The sections run in a fixed
      // order, and the first one that throws returns 500, so the later sections are not attempted.
      var dbNode = await profile.EnsureNodeAsync(new List<string>() { databaseName }, cancellationToken);

      // Записываем модель представления по умолчанию
      try
      {
        var parameterDto = new ProfileParameterDto()
                           {
                             Name = "DefaultPresentationModel",
                             ValueType = ProfileParameterValueType.String,
                             Value = string.Empty
                           };
        // The parameter is obtained through EnsureAsync with a String type and an empty value. The
        // posted value is then set in a separate call.
        var defaultModelParameter = await dbNode.Parameters.EnsureAsync(parameterDto, cancellationToken);
        await defaultModelParameter.SetValueAsync(defaultModel, cancellationToken);
      }
      catch (Exception ex)
      {
        _Logger.LogError(ex, "Не удалось записать базовую модель представления пользователя в профиль");
        return Problem(Resources.FailedToWriteVerticalUserSettings, null, StatusCodes.Status500InternalServerError);
      }

      // Записываем параметры
      try
      {
        var parameterDto = new ProfileParameterDto()
        {
          Name = "Parameters",
          ValueType = ProfileParameterValueType.String,
          Value = string.Empty
        };
        var paramsParameter = await dbNode.Parameters.EnsureAsync(parameterDto, cancellationToken);
        // Stores the Parameters text exactly as extracted above, whether it came from a JSON
        // string or from an object's JSON text.
        await paramsParameter.SetValueAsync(parameters, cancellationToken);
      }
      catch (Exception ex)
      {
        _Logger.LogError(ex, "Не удалось записать параметры пользователя в профиль");
        return Problem(Resources.FailedToWriteVerticalUserSettings, null, StatusCodes.Status500InternalServerError);
      }

      //Записываем список технологий
      try
      {
        // After the node is obtained, WriteRecentTechnologies removes all of its children and adds
        // one numbered child per element. An empty array therefore leaves the list empty, and a
        // null deserialization result is treated as an empty list.
        var technologiesNode = await dbNode.ChildNodes.EnsureAsync("RecentTechnologies", cancellationToken);
        await WriteRecentTechnologies(technologiesNode,
                                      JsonSerializer.Deserialize<List<RecentElementDto>>(technologies) ?? [],
                                      cancellationToken);
      }
      catch (Exception ex)
      {
        _Logger.LogError(ex, "Не удалось записать список последних технологий пользователя в профиль");
        return Problem(Resources.FailedToWriteVerticalUserSettings, null, StatusCodes.Status500InternalServerError);
      }

      // Записываем список моделей представления
      try
      {
        var modelsNode = await dbNode.ChildNodes.EnsureAsync("PresentationModels", cancellationToken);
        // Writing presentation models under the ensured node is left to the settings manager. An
        // array that deserializes to null is passed as an empty list.
        await _SettingsManager.WritePresentationModels(modelsNode,
                                                       JsonSerializer.Deserialize<List<PresentationModelDto>>(models) ?? [],
                                                       cancellationToken);
      }
      catch (Exception ex)
      {
        _Logger.LogError(ex, "Не удалось записать список моделей представления пользователя в профиль");
        return Problem(Resources.FailedToWriteVerticalUserSettings, null, StatusCodes.Status500InternalServerError);
      }

      // Записываем конфигурации дерева таблиц
      try
      {
        var treeConfigurationsNode = await dbNode.ChildNodes.EnsureAsync("TreeConfigurations", cancellationToken);
        // Deserialized inside the try block, so an element that does not match
        // TreeConfigurationDto throws here and is reported as 500 before anything is written for
        // this section.
        var elements = JsonSerializer.Deserialize<List<TreeConfigurationDto>>(treeConfigurations) ?? [];

        await _SettingsManager.WriteTreeConfigurations(treeConfigurationsNode, elements, cancellationToken);
      }
      catch (Exception ex)
      {
        _Logger.LogError(ex, "Не удалось записать конфигурации дерева таблицы ВЕРТИКАЛЬ пользователя в профиль");
        return Problem(Resources.FailedToWriteVerticalUserSettings, null, StatusCodes.Status500InternalServerError);
      }

      // Записываем конфигурацию дерева таблицы по умолчанию
      try
      {
        var parameterDto = new ProfileParameterDto()
                           {
                             Name = "DefaultTreeConfiguration",
                             ValueType = ProfileParameterValueType.String,
                             Value = string.Empty
                           };
        var defaultTreeConfigurationParameter = await dbNode.Parameters.EnsureAsync(parameterDto, cancellationToken);
        // This is the last section written. Reaching NoContent therefore means that all six
        // sections were written without an exception.
        await defaultTreeConfigurationParameter.SetValueAsync(defaultTreeConfiguration, cancellationToken);
      }
      catch (Exception ex)
      {
        _Logger.LogError(ex, "Не удалось записать базовую конфигурации дерева таблицы ВЕРТИКАЛЬ пользователя в профиль");
        return Problem(Resources.FailedToWriteVerticalUserSettings, null, StatusCodes.Status500InternalServerError);
      }

      return NoContent();
    }

    /// <summary>
    /// Загрузить пользовательские параметры модели представления.
    /// </summary>
    /// <returns>Пользовательские модели представления</returns>
    /// <response code="200">Результат загрузки параметров модели представления</response>
    /// <response code="404">Профиль приложения не найден</response>
    [HttpPost("user/presentation-models/get-all")]
    [Consumes("application/json")]
    [Produces("application/json")]
    [ProducesResponseType(StatusCodes.Status200OK)]
    [Authorize]
    public async Task<ActionResult<ICollection<PresentationModelDto>>> GetUserPresentationModels(CancellationToken cancellationToken)
    {
      var databaseName = HttpContext.GetDatabaseName();
      // The user id selects whose profile is read. This endpoint returns only the presentation
      // models, without the other user sections.
      var userId = HttpContext.GetUserId();

      // A missing profile is the only case in this method that returns an error status.
      var profile = await Profile.OpenAsync(_ProfilesClient, VerticalEnvironment.ApplicationId, userId, cancellationToken);
      if (profile == null)
      {
        _Logger.LogError("Не удалось открыть профиль продукта");
        return Problem(Resources.FailedToReadVerticalUserSettings, null, StatusCodes.Status404NotFound);
      }

      // Считываем модели представления пользователя
      var presentationModels = new List<PresentationModelDto>();
      var presentationModelsNode = await profile.GetNodeAsync(new List<string>() { databaseName, "PresentationModels" },
                                                              cancellationToken);
      // An absent node is logged as an error, but the request still succeeds with an empty list.
      if (presentationModelsNode == null)
      {
        _Logger.LogError("Не удалось прочитать описание моделей представления пользователя из профиля");
      }
      else
      {
        try
        {
          presentationModels = await ReadPresentationModels(presentationModelsNode, cancellationToken);
        }
        catch (Exception ex)
        {
          _Logger.LogError(ex, "Не удалось прочитать описание моделей представления пользователя из профиля");
        }
      }

      // Past the profile check the response is always 200. A missing node or a read failure yields
      // an empty list rather than an error status.
      return Ok(presentationModels);
    }

    /// <summary>
    /// Сохранить модели представления пользователя в профиль приложения.
    /// </summary>
    /// <param name="elements">Модели представления пользователя</param>
    /// <returns><see langword="null"/></returns>
    /// <response code="204">Модели представления пользователя сохранены</response>
    /// <response code="400">Непарсибельный формат данных</response>
    /// <response code="500">Не удалось сохранить параметры</response>
    [HttpPost("user/presentation-models/update")]
    [Consumes("application/json")]
    [Produces("application/json")]
    [ProducesResponseType(StatusCodes.Status204NoContent)]
    [Authorize]
    public async Task<ActionResult> SetUserPresentationModels([FromBody] List<PresentationModelDto> elements, CancellationToken cancellationToken)
    {
      var databaseName = HttpContext.GetDatabaseName();
      var userId = HttpContext.GetUserId();

      try
      {
        // Both the database name and the user id are handed to the settings manager, so the save
        // targets the caller's subtree. Any exception becomes a 500 without a log entry or the
        // exception message.
        await _SettingsManager.SavePresentationModelsAsync(elements, databaseName, userId, cancellationToken);
      }
      catch (Exception)
      {
        return Problem(Resources.FailedToWriteVerticalUserSettings, null, StatusCodes.Status500InternalServerError);
      }

      return NoContent();
    }

    #endregion

    #region Вспомогательные методы

    /// <summary>
    /// Прочитать модели представления.
    /// </summary>
    /// <param name="node">Родительский узел моделей представления</param>
    /// <param name="cancellationToken">Маркер отмены операции</param>
    /// <returns>Модели представления</returns>
    private async Task<List<PresentationModelDto>> ReadPresentationModels(ProfileNode node, CancellationToken cancellationToken)
    {
      // Returned empty when the node reports no children, so callers always receive a list.
      var result = new List<PresentationModelDto>();
      var childNodes = await node.ChildNodes.GetAllAsync(cancellationToken);
      if (childNodes == null)
      {
        return result;
      }

      // Формируем результат
      foreach (var childNode in childNodes)
      {
        // The child node's own name becomes Name. The identifier is read separately from its Id
        // parameter.
        var name = childNode.Name;
        var childParameters = await childNode.Parameters.GetAllAsync(cancellationToken);
        // A child is added only if it has Id, DisplayName, Description and Items as String
        // parameters and IsSystem as an Integer. If any of these is missing or has another type,
        // the child is skipped without a log entry.
        if (childParameters != null)
        {
          // Читаем идентификатор
          var parameter = childParameters.FirstOrDefault(item => item.Name == "Id");
          if (parameter != null && parameter.ValueType == ProfileParameterValueType.String)
          {
            var id = parameter.GetValueAs<string>();

            // Читаем полное имя модели
            parameter = childParameters.FirstOrDefault(item => item.Name == "DisplayName");
            if (parameter != null && parameter.ValueType == ProfileParameterValueType.String)
            {
              var displayName = parameter.GetValueAs<string>();

              // Читаем описание
              parameter = childParameters.FirstOrDefault(item => item.Name == "Description");
              if (parameter != null && parameter.ValueType == ProfileParameterValueType.String)
              {
                var description = parameter.GetValueAs<string>();

                // Читаем признак системности
                parameter = childParameters.FirstOrDefault(item => item.Name == "IsSystem");
                if (parameter != null && parameter.ValueType == ProfileParameterValueType.Integer)
                {
                  // Any nonzero integer counts as true. For example, a stored 2 gives IsSystem =
                  // true, and only 0 gives false.
                  var isSystem = parameter.GetValueAs<int>();

                  // Читаем признак доступности для выбора
                  var isVisible = 1;
                  // Optional, unlike the parameters above. The default of 1 makes a model without
                  // IsVisible count as visible, and any nonzero stored value also means visible.
                  parameter = childParameters.FirstOrDefault(item => item.Name == "IsVisible");
                  if (parameter != null && parameter.ValueType == ProfileParameterValueType.Integer)
                  {
                    isVisible = parameter.GetValueAs<int>();
                  }

                  // Читаем параметры модели
                  parameter = childParameters.FirstOrDefault(item => item.Name == "Items");
                  if (parameter != null && parameter.ValueType == ProfileParameterValueType.String)
                  {
                    // Items holds a JSON array as text. The literal null gives an empty list, but
                    // malformed JSON throws out of this method, and the caller then discards the
                    // whole result.
                    string items = parameter.GetValueAs<string>();

                    // Добавляем в результат
                    result.Add(new PresentationModelDto()
                               {
                                 Id = id,
                                 Name = name,
                                 DisplayName = displayName,
                                 Description = description,
                                 IsSystem = isSystem != 0,
                                 IsVisible = isVisible != 0,
                                 Items = JsonSerializer.Deserialize<List<PresentationModelItemDto>>(items) ?? []
                               });
                  }
                }
              }
            }
          }
        }
      }

      // Models keep the order in which GetAllAsync returned the child nodes. No sorting is
      // applied, unlike for recent technologies.
      return result;
    }

    /// <summary>
    /// Прочитать компоненты конфигурации дерева таблиц.
    /// </summary>
    /// <param name="node">Родительский узел конфигурации дерева таблиц</param>
    /// <param name="cancellationToken">Маркер отмены операции</param>
    /// <returns>Конфигурации дерева таблиц</returns>
    private async Task<List<TreeConfigurationDto>> ReadTreeConfigurations(ProfileNode node, CancellationToken cancellationToken)
    {
      var result = new List<TreeConfigurationDto>();
      // As with presentation models, a null child collection yields an empty list rather than an
      // error.
      var childNodes = await node.ChildNodes.GetAllAsync(cancellationToken);
      if (childNodes == null)
      {
        return result;
      }

      // Формируем результат
      foreach (var childNode in childNodes)
      {
        var name = childNode.Name;
        var childParameters = await childNode.Parameters.GetAllAsync(cancellationToken);
        // A tree configuration is added only if Id, DisplayName, Columns and Permissions all exist
        // as String parameters. Otherwise the child is skipped silently.
        if (childParameters != null)
        {
          // Читаем идентификатор
          var parameter = childParameters.FirstOrDefault(item => item.Name == "Id");
          if (parameter != null && parameter.ValueType == ProfileParameterValueType.String)
          {
            var id = parameter.GetValueAs<string>();

            // Читаем полное имя модели
            parameter = childParameters.FirstOrDefault(item => item.Name == "DisplayName");
            if (parameter != null && parameter.ValueType == ProfileParameterValueType.String)
            {
              var displayName = parameter.GetValueAs<string>();

              // Читаем колонки
              parameter = childParameters.FirstOrDefault(item => item.Name == "Columns");
              if (parameter != null && parameter.ValueType == ProfileParameterValueType.String)
              {
                // Columns holds a JSON array of column DTOs as text. The literal null gives an
                // empty list, and malformed text throws out of this method.
                var columns = parameter.GetValueAs<string>();

                // Читаем разрешения
                parameter = childParameters.FirstOrDefault(item => item.Name == "Permissions");
                if (parameter != null && parameter.ValueType == ProfileParameterValueType.String)
                {
                  // Permissions holds one JSON object. The literal null gives a new, default
                  // TechPermissionsSetDto, so Permissions is never null in the result.
                  var permissions = parameter.GetValueAs<string>();

                  // Добавляем в результат
                  result.Add(new TreeConfigurationDto()
                             {
                               Id = id,
                               Name = name,
                               DisplayName = displayName,
                               Columns = JsonSerializer.Deserialize<List<TreeConfigurationColumnDto>>(columns) ?? [],
                               Permissions = JsonSerializer.Deserialize<TechPermissionsSetDto>(permissions) ?? new()
                             });
                }
              }
            }
          }
        }
      }

      return result;
    }

    /// <summary>
    /// Прочитать последние технологии.
    /// </summary>
    /// <param name="node">Родительский узел последних технологий</param>
    /// <param name="cancellationToken">Маркер отмены операции</param>
    /// <returns>Последние технологии</returns>
    private async Task<List<RecentElementDto>> ReadRecentTechnologies(ProfileNode node, CancellationToken cancellationToken)
    {
      var result = new List<RecentElementDto>();
      var childNodes = await node.ChildNodes.GetAllAsync(cancellationToken);
      // Returned empty when the node reports no children.
      if (childNodes == null)
      {
        return result;
      }

      // Формируем результат
      foreach (var childNode in childNodes.OrderBy(item => item.Name.Length).ThenBy(item => item.Name))
      {
        // Children are visited ordered by name length, then by name. This puts the numeric names
        // written by WriteRecentTechnologies in numeric order: 0, 1, 2, 10 instead of the ordinal
        // order 0, 1, 10, 2.
        var childParameters = await childNode.Parameters.GetAllAsync(cancellationToken);
        if (childParameters != null)
        {
          // Читаем полное имя технологии
          var parameter = childParameters.FirstOrDefault(item => item.Name == "DisplayName");
          // DisplayName is the only required parameter. Location, Thumbnail, IsPinned and
          // CustomData fall back to an empty string, false and an empty dictionary.
          if (parameter != null && parameter.ValueType == ProfileParameterValueType.String)
          {
            var displayName = parameter.GetValueAs<string>();

            // Читаем путь к технологии
            var location = string.Empty;
            parameter = childParameters.FirstOrDefault(item => item.Name == "Location");
            if (parameter != null && parameter.ValueType == ProfileParameterValueType.String)
            {
              location = parameter.GetValueAs<string>();
            }

            // Читаем миниатюру
            var thumbnail = string.Empty;
            parameter = childParameters.FirstOrDefault(item => item.Name == "Thumbnail");
            if (parameter != null && parameter.ValueType == ProfileParameterValueType.String)
            {
              thumbnail = parameter.GetValueAs<string>();
            }

            // Читаем статус элемента
            var isPinned = false;
            parameter = childParameters.FirstOrDefault(item => item.Name == "IsPinned");
            // IsPinned is written as the text "1" or "0" with the Int type. Any nonzero value read
            // back means pinned.
            if (parameter != null && parameter.ValueType == ProfileParameterValueType.Int)
            {
              isPinned = parameter.GetValueAs<int>() != 0;
            }

            // Читаем произвольные данные
            var customData = new Dictionary<string, string>();
            parameter = childParameters.FirstOrDefault(item => item.Name == "CustomData");
            if (parameter != null && parameter.ValueType == ProfileParameterValueType.String)
            {
              // CustomData holds a JSON object of string pairs. The literal null keeps the empty
              // dictionary, while malformed text throws out of this method, and the caller then
              // keeps an empty list.
              var data = JsonSerializer.Deserialize<Dictionary<string, string>>(parameter.GetValueAs<string>());
              if (data != null)
              {
                customData = data;
              }
            }

            // Добавляем в результат
            result.Add(new RecentElementDto()
                       {
                         DisplayName = displayName,
                         Location = location,
                         Thumbnail = thumbnail,
                         IsPinned = isPinned,
                         CustomData = customData
                       });
          }
        }
      }

      // The order of the result follows the sorted names, so it matches the order of the list that
      // was last written.
      return result;
    }

    /// <summary>
    /// Записать последние технологии.
    /// </summary>
    /// <param name="node">Родительский узел последних технологий</param>
    /// <param name="elements">Последние технологии</param>
    /// <param name="cancellationToken">Маркер отмены операции</param>
    private async Task WriteRecentTechnologies(ProfileNode node, List<RecentElementDto> elements, CancellationToken cancellationToken)
    {
      // Удаляем существующие узлы
      await node.ChildNodes.ClearAsync(cancellationToken);

      // Добавляем новые
      var newIndex = 0;
      // The existing children were cleared just before this loop. The stored list is therefore
      // exactly the given elements, and an empty list leaves the node with no children.
      foreach (var element in elements)
      {
        // Children are named by position, 0 to n-1. Together with the length-then-name sort in
        // ReadRecentTechnologies, this keeps the list order across a save and a read.
        var elementNode = await node.ChildNodes.AddAsync(newIndex.ToString(), cancellationToken);

        var parameterDto = new ProfileParameterDto()
                           {
                             Name = "DisplayName",
                             Value = element.DisplayName,
                             ValueType = ProfileParameterValueType.String
                           };
        // Each element gets five parameters, added in this order. The reader looks them up by
        // name, so their order does not matter there.
        await elementNode.Parameters.AddAsync(parameterDto, cancellationToken);

        parameterDto = new ProfileParameterDto()
                       {
                         Name = "Location",
                         Value = element.Location,
                         ValueType = ProfileParameterValueType.String
                       };
        await elementNode.Parameters.AddAsync(parameterDto, cancellationToken);

        parameterDto = new ProfileParameterDto()
                       {
                         Name = "Thumbnail",
                         Value = element.Thumbnail ?? string.Empty,
                         ValueType = ProfileParameterValueType.String
                       };
        // A null thumbnail is stored as an empty string, which is also the reader's default when
        // the parameter is missing.
        await elementNode.Parameters.AddAsync(parameterDto, cancellationToken);

        parameterDto = new ProfileParameterDto()
                       {
                         Name = "IsPinned",
                         Value = (element.IsPinned ? "1" : "0"),
                         ValueType = ProfileParameterValueType.Int
                       };
        // The boolean is encoded as the text "1" or "0" with the Int type. The reader turns any
        // nonzero value back into true.
        await elementNode.Parameters.AddAsync(parameterDto, cancellationToken);

        parameterDto = new ProfileParameterDto()
                       {
                         Name = "CustomData",
                         Value = JsonSerializer.Serialize(element.CustomData),
                         ValueType = ProfileParameterValueType.String
                       };
        // The dictionary is stored as JSON text. A null dictionary serializes to the literal null,
        // which the reader turns back into an empty dictionary.
        await elementNode.Parameters.AddAsync(parameterDto, cancellationToken);

        // The counter advances only after all five parameters of the current element have been
        // added, so the names stay consecutive.
        newIndex++;
      }
    }

    #endregion
  }
}
