/*
 * Extends .NET assembly loading to an installation layout: when the runtime fails to find an
 * assembly, a handler tries '<simple name>.dll' in an ordered list of probing folders. The list
 * and an activation flag are kept in AppDomain data slots, so all code in the domain that uses the
 * same keys shares one list and one handler registration. The static constructor builds the
 * default list and appends the Commons folder to the process PATH. Activate registers the handler,
 * AddProbingPath extends the list, and GetAssembly and GetAssemblyPath search it on demand.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Welletec
{
	/// <summary>
	/// Активатор разрешения сборок.
	/// </summary>
	/// <remarks>
	/// Помимо каталога текущей сборки, сборки ищутся в следующих путях:
	/// 	<InstallPath>/Commons/net8.0
	/// 	<InstallPath>/Commons/net8.0/{Culture}
	/// 	Для x64: <InstallPath>/Commons/net8.0/x64
	/// 	Для x86: <InstallPath>/Commons/net8.0/x86
	/// 	Для win-x64: <InstallPath>/Commons/net8.0/runtimes/win-x64/native
	/// 	Для win-x86: <InstallPath>/Commons/net8.0/runtimes/win-x86/native
	/// 	<InstallPath>/Polynom/Bin/Client/net8.0
	/// 	<InstallPath>/Polynom/Bin/Client/net8.0/{Culture}
	/// 	<InstallPath>/Vertical
	/// </remarks>
	internal static class AssemblyResolver
	{
		private const string ACTIVATION_DATA_NAME = "WelletecAssemblyResolverActivated";
		private const string PROBINGPATHS_DATA_NAME = "WelletecAssemblyResolverPaths";
		private const string SYSTEM_PATH = "PATH";

		private static bool _IsActive;

		static AssemblyResolver()
		{
			// If a list is already stored under this key, it is reused as is and PATH is left
			// untouched.
			if (AppDomain.CurrentDomain.GetData(PROBINGPATHS_DATA_NAME) != null)
				return;

			var probingPaths = GetDefaultPaths();
			AppDomain.CurrentDomain.SetData(PROBINGPATHS_DATA_NAME, probingPaths);

			// The first probing path containing '\Common' is appended to this process's PATH, only
			// once, so that native libraries in it can be located by the OS loader. Other
			// processes are unaffected.
			var commonsPath = probingPaths.Find(item => item.Contains("\\Common"));
			var path = Environment.GetEnvironmentVariable(SYSTEM_PATH) ?? string.Empty;
			if (!string.IsNullOrEmpty(commonsPath) && !path.Contains(commonsPath))
				Environment.SetEnvironmentVariable(SYSTEM_PATH, path + ";" + commonsPath, EnvironmentVariableTarget.Process);
		}

		/// <summary>
		/// Включает обработчик события AssemblyResolve
		/// </summary>
		/// <remarks>
		/// Предоставляет возможность .NET Core загружать сборки из каталога
		/// отличного от того, где расположена сборка, вызывающая загрузку.
		/// </remarks>
		public static void Activate()
		{
			if (_IsActive)
				return;

			// A set domain flag means a handler was already registered under this key, so only the
			// local flag is updated and no second handler is added.
			if (AppDomain.CurrentDomain.GetData(ACTIVATION_DATA_NAME) != null)
			{
				_IsActive = true;
				return;
			}
			AppDomain.CurrentDomain.AssemblyResolve += OnAssemblyResolve;
			AppDomain.CurrentDomain.SetData(ACTIVATION_DATA_NAME, true);
			_IsActive = true;
		}

		public static void AddProbingPath(string path)
		{
			// The list is created on demand and changed in place, so paths added here are seen by
			// later resolves; empty and duplicate paths are ignored.
			if (AppDomain.CurrentDomain.GetData(PROBINGPATHS_DATA_NAME) is not List<string> probingPaths)
			{
				probingPaths = GetDefaultPaths();
				AppDomain.CurrentDomain.SetData(PROBINGPATHS_DATA_NAME, probingPaths);
			}

			if (string.IsNullOrEmpty(path))
				return;

			if (probingPaths.Contains(path))
				return;

			probingPaths.Add(path);
		}

		/// <summary>
		/// Загружает сборку по имени файла, включая его расширение
		/// </summary>
		/// <param name="assemblyFileName">Имя файла сборки</param>
		/// <returns>Сборка или <code>null</code>,если сборка не существует.</returns>
		public static Assembly? GetAssembly(string assemblyFileName)
		{
			if (string.IsNullOrEmpty(assemblyFileName))
				return null;
			if (AppDomain.CurrentDomain.GetData(PROBINGPATHS_DATA_NAME) is not List<string> probingPaths)
				probingPaths = GetDefaultPaths();
			// Paths are tried in list order, and the first file that exists and loads wins.
			foreach (var probingPath in probingPaths)
			{
				var assembly = TryLoadAssembly(Path.Combine(probingPath, assemblyFileName));
				if (assembly != null)
					return assembly;
			}
			return null;
		}

		/// <summary>
		/// Возвращает расположение сборки по имени файла, включая его расширение
		/// </summary>
		/// <param name="assemblyFileName">Имя файла сборки</param>
		/// <returns>Расположение файла или <code>null</code>,если сборка не существует.</returns>
		public static string? GetAssemblyPath(string assemblyFileName)
		{
			if (string.IsNullOrEmpty(assemblyFileName))
				return null;
			if (AppDomain.CurrentDomain.GetData(PROBINGPATHS_DATA_NAME) is not List<string> probingPaths)
				probingPaths = GetDefaultPaths();
			foreach (var probingPath in probingPaths)
			{
				var path = Path.Combine(probingPath, assemblyFileName);
				// This only checks that the file exists; nothing is loaded.
				if (File.Exists(path))
					return path;
			}
			return null;
		}

		private static List<string> GetDefaultPaths()
		{
			var result = new List<string>();

			// Добавляем путь к подключаемым сборкам, расположенным рядом с текущей
			result.Add(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)!);

			// Вычисляем путь к каталогу установки
			var installPath = Environment.GetEnvironmentVariable("WELLETEC_INSTALL_PATH", EnvironmentVariableTarget.Machine);
			// The install path comes from the machine-level variable, then the process one, then
			// the parent of this assembly's folder. For example, an executable in
			// C:\X\Configurator gives C:\X.
			if (string.IsNullOrEmpty(installPath))
				installPath = Environment.GetEnvironmentVariable("WELLETEC_INSTALL_PATH");
			if (string.IsNullOrEmpty(installPath))
			{
				var thisLocation = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
				// Without a known location, only the executable's own folder is probed.
				if (string.IsNullOrEmpty(thisLocation))
					return result;
				installPath = Path.GetFullPath(Path.Combine(thisLocation, ".."));
			}

			// Ищем следующие расположения:
			// - Commons/net8.0;
			// - Commons/net8.0/{Culture};
			// - Commons/net8.0/x64,
			// - Commons/net8.0/x86,
			// - Commons/net8.0/runtimes/win-x64/native,
			// - Commons/net8.0/runtimes/win-x86/native,
			// - Polynom/Bin/Client/net8.0
			// - Polynom/Bin/Client/net8.0/{Culture};
			// - Vertical.
			result.Add(Path.Combine(installPath, "Commons", "net8.0"));
			// Both the full culture name and the two-letter language name are probed under
			// Commons, e.g. 'ru-RU' and 'ru'. The Polynom folders below use the three-letter name
			// instead.
			result.Add(Path.Combine(installPath, "Commons", "net8.0", CultureInfo.CurrentUICulture.Name));
			result.Add(Path.Combine(installPath, "Commons", "net8.0", CultureInfo.CurrentUICulture.TwoLetterISOLanguageName));
			if (Environment.Is64BitProcess)
				result.Add(Path.Combine(installPath, "Commons", "net8.0", "x64"));
			else
				result.Add(Path.Combine(installPath, "Commons", "net8.0", "x86"));
			// Native runtime folders are added only on Windows and only when the runtimes folder
			// exists; the bitness of the process picks x64 or x86.
			if (Directory.Exists(Path.Combine(installPath, "Commons", "net8.0", "runtimes")) && RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
			{
				if (Environment.Is64BitProcess)
					result.Add(Path.Combine(installPath, "Commons", "net8.0", "runtimes", "win-x64", "native"));
				else
					result.Add(Path.Combine(installPath, "Commons", "net8.0", "runtimes", "win-x86", "native"));
			}
			result.Add(Path.Combine(installPath, @"Polynom\Bin\Client\net8.0"));
			result.Add(Path.Combine(installPath, @"Polynom\Bin\Client\net8.0", CultureInfo.CurrentUICulture.Name));
			result.Add(Path.Combine(installPath, @"Polynom\Bin\Client\net8.0", CultureInfo.CurrentUICulture.ThreeLetterISOLanguageName));
			result.Add(Path.Combine(installPath, @"Vertical"));

			return result;
		}

		private static Assembly? OnAssemblyResolve(object? sender, ResolveEventArgs args)
		{
			if (AppDomain.CurrentDomain.GetData(PROBINGPATHS_DATA_NAME) is not List<string> probingPaths)
				probingPaths = GetDefaultPaths();

			// Only the simple name is used, so the version, culture and public key in the request
			// are ignored when picking a file.
			var assemblyName = new AssemblyName(args.Name);
			var filePath = assemblyName.Name + ".dll";
			foreach (var probingPath in probingPaths)
			{
				var assembly = TryLoadAssembly(Path.Combine(probingPath, filePath));
				if (assembly != null)
					return assembly;
			}
			return null;
		}

		private static Assembly? TryLoadAssembly(string path)
		{
			if (string.IsNullOrEmpty(path))
				return null;
			// Load failures are swallowed and return null, so the caller moves on to the next
			// probing path.
			try
			{
				if (!File.Exists(path))
					return null;
				return Assembly.LoadFrom(path);
			}
			catch (Exception)
			{
				return null;
			}
		}
	}
}
