/*
 * Reads a JSON array of presentation models from the file named by --file and stores it in the
 * profile under the database named by --database. Both parameters are checked and the file is
 * parsed before login, so a bad argument or bad file fails without contacting the server.
 */
using Welletec.Vertical.Web.Administration.Actions;
using System;
using System.IO;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;

namespace Welletec.Applications.Configurator.Actions
{
	/// <summary>
	/// Загружает модели представления из файла в профиль.
	/// </summary>
	internal sealed class LoadPresentationModelsFromFileAction : ActionBase, IAction
	{
		public LoadPresentationModelsFromFileAction(CmdLineParameterSet parameters) : base(parameters)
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

			// Any top-level JSON other than an array, including an object or the literal null,
			// stops the action; the array elements are not checked here.
			if (JsonNode.Parse(await File.ReadAllTextAsync(file, cancellationToken)) is not JsonArray models)
				throw new InvalidDataException($"Файл '{file}' не содержит массива моделей представления.");

			await Login(cancellationToken);
			// The stored models are replaced by those of the file.
			await RestorePresentationModelsAction.SavePresentationModelsAsync(CreateActionsManagerContext(), models, database, cancellationToken);
			Console.WriteLine("Модели представления из '{0}' загружены в базу '{1}'.", file, database);
		}
	}
}
