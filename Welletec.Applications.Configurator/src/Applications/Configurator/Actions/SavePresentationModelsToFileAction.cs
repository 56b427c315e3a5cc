/*
 * Reads the presentation models of the database named by --database from the product profile and
 * writes them as a JSON array to --file. After login it opens the profile, takes the node at
 * database/PresentationModels and converts its children with
 * SaveSettingsToFileAction.ReadPresentationModels. That method skips children that lack a required
 * parameter, so the file can hold fewer models than the node has children.
 */
using Welletec.Common.Web.Profiles;
using Welletec.Vertical;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace Welletec.Applications.Configurator.Actions
{
	/// <summary>
	/// Сохраняет модели представления из профиля в файл.
	/// </summary>
	internal sealed class SavePresentationModelsToFileAction : ActionBase, IAction
	{
		public SavePresentationModelsToFileAction(CmdLineParameterSet parameters) : base(parameters)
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
			// The path is the database name followed by the fixed node name; without that node the
			// action stops instead of writing an empty array.
			var node = await profile.GetNodeAsync(new List<string> { database, "PresentationModels" }, cancellationToken);
			if (node == null)
				throw new InvalidOperationException("Отсутствует узел профиля с моделями представления");

			// A JSON array, as the loading action and the restore of the presentation models read.
			var models = await SaveSettingsToFileAction.ReadPresentationModels(node, cancellationToken);
			// The file is written only after every model has been read, and an existing file is
			// overwritten.
			await File.WriteAllTextAsync(file, JsonSerializer.Serialize(models), cancellationToken);
			Console.WriteLine("Модели представления сохранены в '{0}'.", file);
		}
	}
}
