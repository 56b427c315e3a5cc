using Welletec.Common.Web.Profiles;
using Welletec.Vertical;
using Welletec.Vertical.Core;
using Welletec.Vertical.Web.Administration.Actions;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Welletec.Applications.Configurator.Actions
{
	/// <summary>
	/// Копирует константы модели исходной базы (--database) в модели остальных баз сервера Лоцман.
	/// </summary>
	internal sealed class MigrateConstantsAction : ActionBase, IAction
	{
		public MigrateConstantsAction(CmdLineParameterSet parameters) : base(parameters)
		{
		}

		public async Task Run(CancellationToken cancellationToken)
		{
			// Only "true" (in any case) turns the rewrite on.
			var rewrite = bool.TryParse(Parameters.GetValue("--rewrite")?.ToString(), out var value) && value;

			await Login(cancellationToken);
			var source = Parameters.GetValue("--database")?.ToString();
			var constants = TechModelBinarySerializer.Deserialize(await LoadModelFromProfiles(cancellationToken)).Constants;
			var databases = await (await CreateLoodsmanClient(cancellationToken)).Auth.DatabasesAsync(cancellationToken);
			var profile = await Profile.OpenAsync(await CreateProfilesClient(cancellationToken), VerticalEnvironment.ApplicationId, null, cancellationToken);
			if (profile == null)
				throw new InvalidOperationException("Не удалось открыть профиль продукта");

			foreach (var database in databases.Select(item => item.Name).Where(name => name != source))
			{
				var model = await RestoreModelAction.LoadAsync(profile, database, cancellationToken);
				if (model == null)
				{
					Console.WriteLine("База '{0}': модели нет, пропущена.", database);
					continue;
				}

				// A constant is the same when its group and name are; the target's own constants stay.
				int added = 0, rewritten = 0;
				foreach (var constant in constants)
				{
					var index = model.Constants.FindIndex(item => item.GroupName == constant.GroupName && item.Name == constant.Name);
					if (index < 0)
					{
						model.Constants.Add(constant);
						added++;
					}
					else if (rewrite)
					{
						model.Constants[index] = constant;
						rewritten++;
					}
				}
				// The stored model keeps its compiled scripts: constants are not part of them.
				await RestoreModelAction.AddModelAsync(profile, database, model, cancellationToken);
				Console.WriteLine("База '{0}': добавлено констант {1}, перезаписано {2}.", database, added, rewritten);
			}
		}
	}
}
