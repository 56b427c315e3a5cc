/*
 * Saves settings into the product profile under a node named after the database. SaveSettingsAsync
 * reads a JSON object and writes three sections in a fixed order: the components text, the
 * presentation models and the tree configurations. Each section has its own try block, so a
 * failure in a later section leaves the earlier ones already written. Every failure is logged with
 * its original exception and then surfaced as an InvalidOperationException carrying the same
 * resource message. The two Write helpers clear a node's children before adding one child per
 * item, so each save replaces the whole stored set.
 */
using Welletec.Vertical;
using Welletec.Vertical.Core;
using Welletec.Vertical.Core.DataModels;
using Welletec.Common.Web.DataModels;
using Welletec.Common.Web.Profiles;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;
using Welletec.Common.Web;
using Welletec.Common.Web.Client;

namespace Welletec.Vertical.Web.Server
{
  /// <summary>
  /// Менеджер системных настроек ВЕРТИКАЛЬ
  /// </summary>
  public class TechSettingsManager
  {
    /// <summary>
    /// Профили продукта
    /// </summary>
    private readonly ProfilesClient _ProfilesClient;

    private readonly ILogger<TechSettingsManager> _Logger;

    public TechSettingsManager(
      ProfilesClient profilesClient,
      ILogger<TechSettingsManager> logger)
    {
      _ProfilesClient = profilesClient;
      _Logger = logger;
    }

    /// <summary>
    /// A missing key becomes an empty string or an empty array, so omitting a section clears it
    /// rather than leaving it untouched. For example, with no "presentationModels" key,
    /// WritePresentationModels removes every existing model and adds none. These reads run before
    /// the profile is opened, so errors from them are not wrapped in the resource-message
    /// exception.
    /// </summary>
    public async Task SaveSettingsAsync(JsonNode settingsObj, string databaseName, CancellationToken cancellationToken)
    {
      // Whatever node sits under the key is stored as the text its ToString returns.
      string components = settingsObj["componentsDefinitions"]?.ToString() ?? string.Empty;
      JsonArray presentationModels = settingsObj["presentationModels"]?.AsArray() ?? new JsonArray();
      JsonArray treeConfigurations = settingsObj["treeConfigurations"]?.AsArray() ?? new JsonArray();

      #region Profile

      // A null user id opens the profile without a user. SavePresentationModelsAsync passes the
      // caller's userId here instead; when that userId is null, it writes to the same profile as
      // this method.
      Profile profile = await Profile.OpenAsync(_ProfilesClient, VerticalEnvironment.ApplicationId, null, cancellationToken);
      if (profile == null)
      {
        _Logger.LogError("Не удалось открыть профиль продукта");
        throw new InvalidOperationException(Resources.FailedToWriteVerticalGlobalSettings);
      }

      #region Components

      try
      {
        // This DTO describes the Default parameter to create under databaseName/Components when
        // none exists. Its empty Value is overwritten by SetValueAsync on the next line.
        ProfileParameterDto parameterDto = new() { Name = "Default", Value = string.Empty, ValueType = ProfileParameterValueType.String };
        ProfileParameter parameter = await profile.EnsureParameterAsync(new List<string> { databaseName, "Components" }, parameterDto, cancellationToken);
        await parameter.SetValueAsync(components, cancellationToken);
      }
      catch (Exception exception)
      {
        _Logger.LogError(exception, "Не удалось записать описание компонентов ВЕРТИКАЛЬ в профиль");
        // The caller sees only the resource message; the detailed cause is available only in the
        // log entry above.
        throw new InvalidOperationException(Resources.FailedToWriteVerticalGlobalSettings);
      }

      #endregion

      #region PresentationModels

      try
      {
        ProfileNode node = await profile.EnsureNodeAsync(new List<string> { databaseName, "PresentationModels" }, cancellationToken);

        // A JSON null array deserializes to null, which is replaced by an empty list so the write
        // still clears the node.
        List<PresentationModelDto> models = JsonSerializer.Deserialize<List<PresentationModelDto>>(presentationModels) ?? new List<PresentationModelDto>();
        await WritePresentationModels(node, models, cancellationToken);
      }
      catch (Exception exception)
      {
        _Logger.LogError(exception, "Не удалось записать описание моделей представления ВЕРТИКАЛЬ в профиль");
        throw new InvalidOperationException(Resources.FailedToWriteVerticalGlobalSettings);
      }

      #endregion

      #region TreeConfigurations

      try
      {
        ProfileNode node = await profile.EnsureNodeAsync(new List<string> { databaseName, "TreeConfigurations" }, cancellationToken);

        List<TreeConfigurationDto> configurations = JsonSerializer.Deserialize<List<TreeConfigurationDto>>(treeConfigurations) ?? new List<TreeConfigurationDto>();
        await WriteTreeConfigurations(node, configurations, cancellationToken);
      }
      catch (Exception exception)
      {
        _Logger.LogError(exception, "Не удалось записать конфигурации дерева таблицы ВЕРТИКАЛЬ в профиль");
        throw new InvalidOperationException(Resources.FailedToWriteVerticalGlobalSettings);
      }

      #endregion

      #endregion
    }

    /// <summary>
    /// Writes only the presentation models, not the other two sections, to the profile chosen by
    /// userId.
    /// </summary>
    public async Task SavePresentationModelsAsync(List<PresentationModelDto> presentationModels, string databaseName, Guid? userId, CancellationToken cancellationToken)
    {
      Profile profile = await Profile.OpenAsync(_ProfilesClient, VerticalEnvironment.ApplicationId, userId, cancellationToken);
      if (profile == null)
      {
        _Logger.LogError("Не удалось открыть профиль продукта");
        throw new InvalidOperationException(Resources.FailedToWriteVerticalGlobalSettings);
      }

      try
      {
        ProfileNode node = await profile.EnsureNodeAsync(new List<string> { databaseName, "PresentationModels" }, cancellationToken);
        await WritePresentationModels(node, presentationModels, cancellationToken);
      }
      catch (Exception exception)
      {
        _Logger.LogError(exception, "Не удалось записать описание моделей представления ВЕРТИКАЛЬ в профиль");
        throw new InvalidOperationException(Resources.FailedToWriteVerticalGlobalSettings);
      }
    }

    /// <summary>
    /// Clearing first makes the list a full replacement, and an empty list leaves the node with no
    /// children. Each model becomes a child node named by model.Name, holding six parameters.
    /// </summary>
    public async Task WritePresentationModels(ProfileNode node, List<PresentationModelDto> models, CancellationToken cancellationToken)
    {
      await node.ChildNodes.ClearAsync(cancellationToken);

      foreach (PresentationModelDto model in models)
      {
        ProfileNode modelNode = await node.ChildNodes.AddAsync(model.Name, cancellationToken);

        ProfileParameterDto parameterDto = new() { Name = "Id", Value = model.Id, ValueType = ProfileParameterValueType.String };
        await modelNode.Parameters.AddAsync(parameterDto, cancellationToken);

        parameterDto = new() { Name = "DisplayName", Value = model.DisplayName, ValueType = ProfileParameterValueType.String };
        await modelNode.Parameters.AddAsync(parameterDto, cancellationToken);

        parameterDto = new() { Name = "Description", Value = model.Description, ValueType = ProfileParameterValueType.String };
        await modelNode.Parameters.AddAsync(parameterDto, cancellationToken);

        // Booleans are stored as Integer parameters: true becomes "1" and false becomes "0".
        parameterDto = new() { Name = "IsSystem", Value = model.IsSystem ? "1" : "0", ValueType = ProfileParameterValueType.Integer };
        await modelNode.Parameters.AddAsync(parameterDto, cancellationToken);

        parameterDto = new() { Name = "IsVisible", Value = model.IsVisible ? "1" : "0", ValueType = ProfileParameterValueType.Integer };
        await modelNode.Parameters.AddAsync(parameterDto, cancellationToken);

        // Items is stored as serialized JSON text in a String parameter, not as child nodes.
        parameterDto = new() { Name = "Items", Value = JsonSerializer.Serialize(model.Items), ValueType = ProfileParameterValueType.String };
        await modelNode.Parameters.AddAsync(parameterDto, cancellationToken);
      }
    }

    /// <summary>
    /// Uses the same clear-then-add pattern as WritePresentationModels. Each configuration's Name
    /// is both the child node's name and a parameter value.
    /// </summary>
    public async Task WriteTreeConfigurations(ProfileNode node, List<TreeConfigurationDto> configurations, CancellationToken cancellationToken)
    {
      await node.ChildNodes.ClearAsync(cancellationToken);

      foreach (TreeConfigurationDto configuration in configurations)
      {
        ProfileNode configurationNode = await node.ChildNodes.AddAsync(configuration.Name, cancellationToken);

        ProfileParameterDto parameterDto = new() { Name = "Id", Value = configuration.Id, ValueType = ProfileParameterValueType.String };
        await configurationNode.Parameters.AddAsync(parameterDto, cancellationToken);

        parameterDto = new() { Name = "Name", Value = configuration.Name, ValueType = ProfileParameterValueType.String };
        await configurationNode.Parameters.AddAsync(parameterDto, cancellationToken);

        parameterDto = new() { Name = "DisplayName", Value = configuration.DisplayName, ValueType = ProfileParameterValueType.String };
        await configurationNode.Parameters.AddAsync(parameterDto, cancellationToken);

        // Columns and Permissions are serialized to JSON text, so readers must deserialize them
        // back into their types.
        parameterDto = new() { Name = "Columns", Value = JsonSerializer.Serialize(configuration.Columns), ValueType = ProfileParameterValueType.String };
        await configurationNode.Parameters.AddAsync(parameterDto, cancellationToken);

        parameterDto = new() { Name = "Permissions", Value = JsonSerializer.Serialize(configuration.Permissions), ValueType = ProfileParameterValueType.String };
        await configurationNode.Parameters.AddAsync(parameterDto, cancellationToken);
      }
    }
  }
}
