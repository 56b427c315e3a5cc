using Welletec.Common.Web.DataModels;
using Welletec.Common.Web.Profiles;
using Welletec.Vertical;
using Welletec.Vertical.Core.DataModels;
using Welletec.Vertical.Web;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;

namespace Welletec.Applications.Configurator.Actions
{
	/// <summary>
	/// Сохраняет параметры приложения (компоненты, модели представления, конфигурации дерева) в файл.
	/// </summary>
	internal sealed class SaveSettingsToFileAction : ActionBase, IAction
	{
		public SaveSettingsToFileAction(CmdLineParameterSet parameters) : base(parameters)
		{
		}

		public async Task Run(CancellationToken cancellationToken)
		{
			var file = Parameters.GetValue("--file")?.ToString();
			if (string.IsNullOrEmpty(file))
				throw new InvalidOperationException("Параметр --file не задан.");
			var database = Parameters.GetValue("--database")?.ToString();
			if (string.IsNullOrEmpty(database))
				throw new InvalidOperationException("Параметр --database не задан.");

			await Login(cancellationToken);
			var profile = await Profile.OpenAsync(await CreateProfilesClient(cancellationToken), VerticalEnvironment.ApplicationId, null, cancellationToken);
			if (profile == null)
				throw new InvalidOperationException("Не удалось открыть профиль продукта");

			// Components and presentation models are required, tree configurations are not, as in
			// the web server's global settings.
			var components = await profile.GetParameterAsync(new List<string> { database, "Components", "Default" }, cancellationToken);
			if (components == null)
				throw new InvalidOperationException("Отсутствует параметр профиля с описанием компонентов");
			var presentationModelsNode = await profile.GetNodeAsync(new List<string> { database, "PresentationModels" }, cancellationToken);
			if (presentationModelsNode == null)
				throw new InvalidOperationException("Отсутствует узел профиля с моделями представления");
			var treeConfigurationsNode = await profile.GetNodeAsync(new List<string> { database, "TreeConfigurations" }, cancellationToken);

			// The file has the shape the loading action and the restore of the settings read.
			var componentsJson = components.GetValueAs<string>();
			var settings = new JsonObject
			{
				["componentsDefinitions"] = string.IsNullOrEmpty(componentsJson) ? null : JsonNode.Parse(componentsJson),
				["presentationModels"] = JsonSerializer.SerializeToNode(await ReadPresentationModels(presentationModelsNode, cancellationToken)),
				["treeConfigurations"] = JsonSerializer.SerializeToNode(treeConfigurationsNode == null
					? new List<TreeConfigurationDto>()
					: await ReadTreeConfigurations(treeConfigurationsNode, cancellationToken)),
			};
			await File.WriteAllTextAsync(file, settings.ToJsonString(), cancellationToken);
			Console.WriteLine("Параметры приложения сохранены в '{0}'.", file);
		}

		/// <summary>
		/// Reads the models as the web server does: the name is the child node's name; a child
		/// without Id, DisplayName, Description, Items (strings) or IsSystem (integer) is skipped;
		/// IsVisible defaults to 1.
		/// </summary>
		internal static async Task<List<PresentationModelDto>> ReadPresentationModels(ProfileNode node, CancellationToken cancellationToken)
		{
			var result = new List<PresentationModelDto>();
			foreach (var childNode in await node.ChildNodes.GetAllAsync(cancellationToken))
			{
				var parameters = (await childNode.Parameters.GetAllAsync(cancellationToken)).ToDictionary(item => item.Name);
				if (GetString(parameters, "Id") is not { } id || GetString(parameters, "DisplayName") is not { } displayName
					|| GetString(parameters, "Description") is not { } description || GetInteger(parameters, "IsSystem") is not { } isSystem
					|| GetString(parameters, "Items") is not { } items)
					continue;
				result.Add(new PresentationModelDto
				{
					Id = id,
					Name = childNode.Name,
					DisplayName = displayName,
					Description = description,
					IsSystem = isSystem != 0,
					IsVisible = (GetInteger(parameters, "IsVisible") ?? 1) != 0,
					Items = JsonSerializer.Deserialize<List<TechObjectsTreeModelItemDto>>(items) ?? [],
				});
			}
			return result;
		}

		/// <summary>
		/// Reads the configurations as the web server does: a child without Id, DisplayName,
		/// Columns or Permissions (strings) is skipped.
		/// </summary>
		private static async Task<List<TreeConfigurationDto>> ReadTreeConfigurations(ProfileNode node, CancellationToken cancellationToken)
		{
			var result = new List<TreeConfigurationDto>();
			foreach (var childNode in await node.ChildNodes.GetAllAsync(cancellationToken))
			{
				var parameters = (await childNode.Parameters.GetAllAsync(cancellationToken)).ToDictionary(item => item.Name);
				if (GetString(parameters, "Id") is not { } id || GetString(parameters, "DisplayName") is not { } displayName
					|| GetString(parameters, "Columns") is not { } columns || GetString(parameters, "Permissions") is not { } permissions)
					continue;
				result.Add(new TreeConfigurationDto
				{
					Id = id,
					Name = childNode.Name,
					DisplayName = displayName,
					Columns = JsonSerializer.Deserialize<List<TreeConfigurationColumnDto>>(columns) ?? [],
					Permissions = JsonSerializer.Deserialize<TechPermissionsSetDto>(permissions) ?? new(),
				});
			}
			return result;
		}

		private static string? GetString(Dictionary<string, ProfileParameter> parameters, string name) =>
			parameters.TryGetValue(name, out var parameter) && parameter.ValueType == ProfileParameterValueType.String
				? parameter.GetValueAs<string>()
				: null;

		/// <summary>
		/// Both writers of the flags store them as Integer (not Int).
		/// </summary>
		private static int? GetInteger(Dictionary<string, ProfileParameter> parameters, string name) =>
			parameters.TryGetValue(name, out var parameter) && parameter.ValueType == ProfileParameterValueType.Integer
				? parameter.GetValueAs<int>()
				: null;
	}
}
