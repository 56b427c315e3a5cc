/*
 * Entry point of the configurator. It activates assembly resolution and parses the arguments, then
 * prints help, prints validation errors, or runs the action chosen by --action. The action number
 * maps to one of eight IAction classes, each built with the shared parameter set, and its Run is
 * awaited with no cancellation.
 */
using Welletec.Applications.Configurator.Actions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Welletec.Applications.Configurator
{
	public static class Program
	{
		[STAThread]
		public static async Task Main(string[] args)
		{
			// The handler is registered before any other work, so assemblies loaded afterwards can
			// come from the probing paths.
			AssemblyResolver.Activate();

			_Parameters = new CmdLineParameterSet(CreateParamsDescriptions(), args);
			// Help is checked before validation, so '--help' works even without the required
			// --action.
			if (args.Contains("--help"))
			{
				Console.WriteLine(_Parameters.GetHelp());
				return;
			}
			var errors = _Parameters.Validate();
			if (!string.IsNullOrEmpty(errors))
			{
				await Console.Error.WriteLineAsync(errors);
				return;
			}

			// Validation has already ensured that --action is present and in 1-8. For example, '-a
			// -f x' gives an empty value that converts to 0, which validation rejects before this
			// point.
			var actionType = (int)_Parameters.GetValue("--action")!;
			IAction action = actionType switch
			{
				1 => new ImportModelToFileAction(_Parameters),
				2 => new SaveModelToFileAction(_Parameters),
				3 => new LoadModelFromFileAction(_Parameters),
				4 => new SaveSettingsToFileAction(_Parameters),
				5 => new LoadSettingsFromFileAction(_Parameters),
				6 => new SavePresentationModelsToFileAction(_Parameters),
				7 => new LoadPresentationModelsFromFileAction(_Parameters),
				8 => new MigrateConstantsAction(_Parameters),
				_ => default!,
			};
			// Numbers without a mapping fall to default, a null action, which is reported as
			// unsupported.
			if (action == default(IAction))
			{
				await Console.Error.WriteLineAsync("Действие не поддерживается.");
				return;
			}
			await action.Run(CancellationToken.None);
		}

		private static List<CmdLineParameter> CreateParamsDescriptions()
		{
			return new List<CmdLineParameter>
			{
				new CmdLineParameter
				{
					// Codes 1-8 in this description must match the switch in Main and the range
					// checked by the validator below.
					Name = "--action",
					Alias = "-a",
					ValueType = typeof(int),
					IsRequired = true,
					Description = $"Производимое действие:{Environment.NewLine}" +
						$"1 - Импортировать модель технологии из Лоцман в файл.{Environment.NewLine}" +
						$"2 - Сохранить модель технологии в файл.{Environment.NewLine}" +
						$"3 - Загрузить модель технологии из файла.{Environment.NewLine}" +
						$"4 - Сохранить параметры приложения в файл.{Environment.NewLine}" +
						$"5 - Загрузить параметры приложения из файла.{Environment.NewLine}" +
						$"6 - Сохранить модели представлений в файл.{Environment.NewLine}" +
						$"7 - Загрузить модели представления из файла.{Environment.NewLine}" +
						"8 - Мигрировать константы из исходной базы в остальные.",
					ValidateValue = value => value != null && (int)value >= 1 && (int)value <= 8
						? string.Empty
						: "Допустимые значения 1-8."
				},
				new CmdLineParameter
				{
					Name = "--file",
					Alias = "-f",
					ValueType = typeof(string),
					IsRequired = false,
					Description = "Полный путь до читаемого или записываемого файла.",
				},
				new CmdLineParameter
				{
					Name = "--server",
					Alias = "-s",
					ValueType = typeof(string),
					IsRequired = false,
					DefaultValue = string.Empty,
					Description = "Адрес Web сервера Лоцман.",
				},
				new CmdLineParameter
				{
					Name = "--database",
					Alias = "-d",
					ValueType = typeof(string),
					IsRequired = false,
					DefaultValue = "loodsmanbase_22_2",
					Description = $"Наименование базы данных (хранилища) Лоцман.{Environment.NewLine}Значение по умолчанию: loodsmanbase_22_2",
				},
				new CmdLineParameter
				{
					Name = "--user",
					Alias = "-u",
					ValueType = typeof(string),
					IsRequired = false,
					DefaultValue = "admin",
					Description = $"Логин пользователя.{Environment.NewLine}Значение по умолчанию: admin",
				},
				new CmdLineParameter
				{
					Name = "--password",
					Alias = "-p",
					ValueType = typeof(string),
					IsRequired = false,
					DefaultValue = "111",
					Description = $"Пароль пользователя.{Environment.NewLine}Значение по умолчанию: 111",
				},
				new CmdLineParameter
				{
					Name = "--rewrite",
					Alias = "-r",
					ValueType = typeof(string),
					IsRequired = false,
					DefaultValue = "false",
					Description = $"Режим перезаписи констант.{Environment.NewLine}Значение по умолчанию: false",
				},
			};
		}

		/// <summary>
		/// Initialised to an empty set so the field is never null before Main replaces it with the
		/// parsed arguments.
		/// </summary>
		private static CmdLineParameterSet _Parameters = new(Array.Empty<CmdLineParameter>(), Array.Empty<string>());
	}
}
