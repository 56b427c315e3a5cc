using Welletec.Vertical.Core;
using System;
using System.IO;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace Welletec.Applications.Configurator.Actions
{
	/// <summary>
	/// Сохраняет модель технологии из профиля в файл.
	/// </summary>
	internal sealed class SaveModelToFileAction : ActionBase, IAction
	{
		public SaveModelToFileAction(CmdLineParameterSet parameters) : base(parameters)
		{
		}

		public async Task Run(CancellationToken cancellationToken)
		{
			var file = Parameters.GetValue("--file")?.ToString();
			if (string.IsNullOrEmpty(file))
				throw new InvalidOperationException("Параметр --file не задан.");

			await Login(cancellationToken);
			var model = TechModelBinarySerializer.Deserialize(await LoadModelFromProfiles(cancellationToken));

			// The same JSON as the import writes, without the compiled scripts.
			await File.WriteAllTextAsync(file, JsonSerializer.Serialize(model), cancellationToken);
			Console.WriteLine("Модель сохранена в '{0}'.", file);
		}
	}
}
