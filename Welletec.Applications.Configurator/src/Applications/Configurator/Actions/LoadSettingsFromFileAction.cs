using Welletec.Vertical.Web.Administration.Actions;
using System;
using System.IO;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;

namespace Welletec.Applications.Configurator.Actions
{
	/// <summary>
	/// Загружает параметры приложения из файла в профиль.
	/// </summary>
	internal sealed class LoadSettingsFromFileAction : ActionBase, IAction
	{
		public LoadSettingsFromFileAction(CmdLineParameterSet parameters) : base(parameters)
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

			var settings = JsonNode.Parse(await File.ReadAllTextAsync(file, cancellationToken));
			if (settings == null)
				throw new InvalidDataException($"Файл '{file}' не содержит параметров приложения.");

			await Login(cancellationToken);
			// The restore of the settings writes components, presentation models and tree
			// configurations; a section missing from the file is written empty.
			await new RestoreSettingsAction().SaveSettingsAsync(CreateActionsManagerContext(), settings, database, cancellationToken);
			Console.WriteLine("Параметры приложения из '{0}' загружены в базу '{1}'.", file, database);
		}
	}
}
