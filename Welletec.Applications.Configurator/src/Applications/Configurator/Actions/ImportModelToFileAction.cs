using Welletec.Vertical.Core;
using Welletec.Vertical.Web.Administration.Actions;
using System;
using System.IO;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace Welletec.Applications.Configurator.Actions
{
	/// <summary>
	/// Импортирует модель технологии из Лоцман в файл.
	/// </summary>
	internal sealed class ImportModelToFileAction : ActionBase, IAction
	{
		public ImportModelToFileAction(CmdLineParameterSet parameters) : base(parameters)
		{
		}

		public async Task Run(CancellationToken cancellationToken)
		{
			var file = Parameters.GetValue("--file")?.ToString();
			if (string.IsNullOrEmpty(file))
				throw new InvalidOperationException("Параметр --file не задан.");

			await Login(cancellationToken);
			var loodsmanClient = await CreateLoodsmanClient(cancellationToken);
			// The import of the administration actions runs over the model stored for --database:
			// ids, decorations, scripts and constants are taken from it.
			var currentModel = TechModelBinarySerializer.Deserialize(await LoadModelFromProfiles(cancellationToken));
			var model = await new ImportModelAction(loodsmanClient).ImportModelAsync(currentModel, cancellationToken);

			// The compiled scripts are not written (JsonIgnore); loading the file builds them again.
			await File.WriteAllTextAsync(file, JsonSerializer.Serialize(model), cancellationToken);
			Console.WriteLine("Модель импортирована в '{0}'.", file);
		}
	}
}
