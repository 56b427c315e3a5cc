using Welletec.Common.Web.Profiles;
using Welletec.Vertical;
using Welletec.Vertical.Core;
using Welletec.Vertical.Core.DataModels;
using Welletec.Vertical.Core.Scripting;
using Welletec.Vertical.Web.Administration.Actions;
using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace Welletec.Applications.Configurator.Actions
{
	/// <summary>
	/// Загружает модель технологии из файла в профиль.
	/// </summary>
	internal sealed class LoadModelFromFileAction : ActionBase, IAction
	{
		public LoadModelFromFileAction(CmdLineParameterSet parameters) : base(parameters)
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

			var model = JsonSerializer.Deserialize<TechModelDto>(await File.ReadAllTextAsync(file, cancellationToken));
			if (model == null)
				throw new InvalidDataException($"Файл '{file}' не содержит модели.");
			// The file holds no compiled scripts: they are built here, and an error stops the action
			// before the profile is touched.
			var result = CsScriptBuilder.Build(model);
			if (result.Errors.Any())
				throw new ScriptCompilationException(result.Errors);
			model.Assembly = result.Assembly!;

			await Login(cancellationToken);
			var profile = await Profile.OpenAsync(await CreateProfilesClient(cancellationToken), VerticalEnvironment.ApplicationId, null, cancellationToken);
			if (profile == null)
				throw new InvalidOperationException("Не удалось открыть профиль продукта");
			await RestoreModelAction.AddModelAsync(profile, database, model, cancellationToken);
			// A running web server keeps the model it has read until it is restarted.
			Console.WriteLine("Модель из '{0}' загружена в базу '{1}'.", file, database);
		}
	}
}
