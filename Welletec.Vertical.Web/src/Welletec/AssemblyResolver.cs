/*
 * Finds and loads assemblies for the process from an ordered list of probing folders, not only
 * from the host folder. The static constructor builds the default list, stores it in AppDomain
 * data and appends its first Common folder to the process PATH for native libraries. Activate
 * hooks OnAssemblyResolve into AssemblyResolve, and AddProbingPath extends the list. GetAssembly,
 * GetAssemblyPath and the handler scan the list in order, and the first match wins. State sits
 * under two AppDomain data keys, so every copy of this class in one AppDomain shares it.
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
    /// Разрешение сборок по путям установки, аналогично .net Framework-схеме.
    /// Сборки ищутся в нескольких известных каталогах (корень установки, локализованные подкаталоги,
    /// arch-based подкаталоги, runtimes/native для native-зависимостей) - без необходимости
    /// раскладывать всё в cwd веб-хоста.
    /// </summary>
    internal static class AssemblyResolver
    {
        #region Constants and Fields

        /// <summary>
        /// AppDomain data keys: one marks that the handler is subscribed, and the other holds the
        /// List&lt;string&gt; of probing folders.
        /// </summary>
        private const string ACTIVATION_DATA_NAME = @"WelletecAssemblyResolverActivated";
        private const string PROBINGPATHS_DATA_NAME = @"WelletecAssemblyResolverPaths";

        private const string SYSTEM_PATH = "PATH";

        // ReSharper disable once RedundantDefaultMemberInitializer
        // ReSharper disable once InconsistentNaming
        private static bool _IsActive = false;
        #endregion

        /// <summary>
        /// If the list is already stored in this AppDomain, setup and the PATH change are both
        /// skipped. The search for \Common also matches \Commons, so with host C:\X\Vertical and
        /// install root C:\X it finds C:\X\Commons\net8.0 and appends ;C:\X\Commons\net8.0 to PATH,
        /// unless PATH already contains that folder.
        /// </summary>
        static AssemblyResolver()
        {            
            if (AppDomain.CurrentDomain.GetData(PROBINGPATHS_DATA_NAME) != null)
                return;

            List<string> probingPaths = GetDefaultPaths();
            AppDomain.CurrentDomain.SetData(PROBINGPATHS_DATA_NAME, probingPaths);

            // Подгрузка Native-зависимостей
            string commonPath = probingPaths.Find(item => item.Contains(@"\Common"));
            string systemPath = Environment.GetEnvironmentVariable(SYSTEM_PATH) ?? string.Empty;
            if (!string.IsNullOrEmpty(commonPath) && !systemPath.Contains(commonPath))
                Environment.SetEnvironmentVariable(SYSTEM_PATH, systemPath + ";" + commonPath, EnvironmentVariableTarget.Process);
        }

        #region Methods

        /// <summary>
        /// Регистрация обработчика AssemblyResolve в AppDomain. Идемпотентно.
        /// </summary>
        public static void Activate()
        {
            // _IsActive caches the result for this copy of the class; the AppDomain flag stops
            // another copy from subscribing a second handler.
            if (_IsActive)
                return;

            if (AppDomain.CurrentDomain.GetData(ACTIVATION_DATA_NAME) != null)
            {
                _IsActive = true;
                return;
            }

            // The flag is set after subscribing, and later calls and other copies check it.
            AppDomain.CurrentDomain.AssemblyResolve += OnAssemblyResolve;
            AppDomain.CurrentDomain.SetData(ACTIVATION_DATA_NAME, true);
            _IsActive = true;
        }

        /// <summary>
        /// Добавление дополнительного probing-пути.
        /// </summary>
        public static void AddProbingPath(string path)
        {
            // A missing list is rebuilt from the defaults and stored, even when path turns out to
            // be empty.
            List<string> probingPaths = AppDomain.CurrentDomain.GetData(PROBINGPATHS_DATA_NAME) as List<string>;
            if (probingPaths == null)
            {
                probingPaths = GetDefaultPaths();
                AppDomain.CurrentDomain.SetData(PROBINGPATHS_DATA_NAME, probingPaths);
            }

            if (string.IsNullOrEmpty(path))
                return;

            // The comparison is exact and case-sensitive, so C:\A and c:\A are distinct entries.
            if (probingPaths.Contains(path))
                return;

            // Appended last, so the new folder is searched after all default folders.
            probingPaths.Add(path);
        }

        /// <summary>
        /// Загрузка сборки по имени файла из всех probing-путей.
        /// </summary>
        public static Assembly GetAssembly(string assemblyFileName)
        {
            if (string.IsNullOrEmpty(assemblyFileName))
                return null;

            List<string> probingPaths = AppDomain.CurrentDomain.GetData(PROBINGPATHS_DATA_NAME) as List<string>;
            if (probingPaths == null)
            {
                // The fallback defaults serve this call only and are not stored.
                probingPaths = GetDefaultPaths();
            }

            foreach (string probingPath in probingPaths)
            {
                // A file that is missing or fails to load falls through to the next folder.
                Assembly assembly = TryLoadAssembly(Path.Combine(probingPath, assemblyFileName));
                if (assembly != null)
                    return assembly;
            }

            return null;
        }

        /// <summary>
        /// Получить полный путь к файлу сборки по имени из всех probing-путей
        /// (без загрузки сборки).
        /// </summary>
        public static string GetAssemblyPath(string assemblyFileName)
        {
            if (string.IsNullOrEmpty(assemblyFileName))
                return null;

            List<string> probingPaths = AppDomain.CurrentDomain.GetData(PROBINGPATHS_DATA_NAME) as List<string>;
            if (probingPaths == null)
            {
                probingPaths = GetDefaultPaths();
            }

            foreach (string probingPath in probingPaths)
            {
                string candidate = Path.Combine(probingPath, assemblyFileName);
                // Only existence is checked, so this can return a file that GetAssembly would skip
                // because it fails to load.
                if (File.Exists(candidate))
                    return candidate;
            }

            return null;
        }

        /// <summary>
        /// Возвращает список стандартных probing-путей:
        /// <list type="number">
        /// <item>корень каталога текущей (исполняемой) сборки</item>
        /// <item>каталог установки (из переменной окружения <c>WELLETEC_INSTALL_PATH</c> или родительский к каталогу сборки),
        /// далее: Commons/net8.0, Commons/net8.0/ru-RU, Commons/net8.0/ru,
        /// Commons/net8.0/{x64|x86} в зависимости от разрядности процесса,
        /// Commons/net8.0/runtimes/{rid}/native, Polynom/Bin/Client/net8.0[/locale], Vertical</item>
        /// </list>
        /// </summary>
        private static List<string> GetDefaultPaths()
        {
            // Order matters because callers take the first match: the host folder shadows every
            // install folder.
            List<string> paths = new List<string>();

            // 1. Каталог текущей сборки (веб-хост)
            paths.Add(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location));

            // 2. Каталог установки
            string installPath = Environment.GetEnvironmentVariable("WELLETEC_INSTALL_PATH", EnvironmentVariableTarget.Machine);
            // The machine-level variable wins; the process-level one is read only when the machine
            // value is null or empty.
            if (string.IsNullOrEmpty(installPath))
                installPath = Environment.GetEnvironmentVariable("WELLETEC_INSTALL_PATH");

            // Without the variable, the install root is the host folder's parent, e.g.
            // C:\X\Vertical gives C:\X; an empty host folder returns only the first entry.
            if (string.IsNullOrEmpty(installPath))
            {
                // Эвристика: предполагаем, что текущий каталог = <install>/Vertical/...
                string currentDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                if (string.IsNullOrEmpty(currentDir))
                    return paths;
                installPath = Path.GetFullPath(Path.Combine(currentDir, ".."));
            }

            paths.Add(Path.Combine(installPath, @"Commons", "net8.0"));
            // For ru-RU these add ...\ru-RU and ...\ru. Under the invariant culture the name is
            // empty, so Path.Combine repeats the base folder.
            paths.Add(Path.Combine(installPath, @"Commons", "net8.0", CultureInfo.CurrentUICulture.Name));
            paths.Add(Path.Combine(installPath, @"Commons", "net8.0", CultureInfo.CurrentUICulture.TwoLetterISOLanguageName));

            // Process bitness, not OS bitness, picks x64 or x86.
            if (Environment.Is64BitProcess)
                paths.Add(Path.Combine(installPath, @"Commons", "net8.0", "x64"));
            else
                paths.Add(Path.Combine(installPath, @"Commons", "net8.0", "x86"));

            // Native-зависимости для .NET 8: runtimes/{rid}/native
            if (Directory.Exists(Path.Combine(installPath, @"Commons", "net8.0", "runtimes")) &&
                RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                // Added only on Windows and only when the runtimes folder exists; the rid follows
                // process bitness.
                if (Environment.Is64BitProcess)
                    paths.Add(Path.Combine(installPath, @"Commons", "net8.0", "runtimes", "win-x64", "native"));
                else
                    paths.Add(Path.Combine(installPath, @"Commons", "net8.0", "runtimes", "win-x86", "native"));
            }

            paths.Add(Path.Combine(installPath, @"Polynom\Bin\Client\net8.0"));
            paths.Add(Path.Combine(installPath, @"Polynom\Bin\Client\net8.0", CultureInfo.CurrentUICulture.Name));
            // This fallback uses the three-letter name, e.g. rus for ru-RU, unlike the two-letter
            // Commons folder.
            paths.Add(Path.Combine(installPath, @"Polynom\Bin\Client\net8.0", CultureInfo.CurrentUICulture.ThreeLetterISOLanguageName));

            paths.Add(Path.Combine(installPath, "Vertical"));

            return paths;
        }

        /// <summary>
        /// Handler событий AseemblyResolve для probing-подхода
        /// </summary>
        private static Assembly OnAssemblyResolve(object sender, ResolveEventArgs args)
        {
            // The list is read from AppDomain data on each resolve rather than cached.
            List<string> probingPaths = AppDomain.CurrentDomain.GetData(PROBINGPATHS_DATA_NAME) as List<string>;
            if (probingPaths == null)
            {
                probingPaths = GetDefaultPaths();
            }

            AssemblyName assemblyName = new AssemblyName(args.Name);
            string fileName = assemblyName.Name + ".dll";

            foreach (string probingPath in probingPaths)
            {
                Assembly assembly = TryLoadAssembly(Path.Combine(probingPath, fileName));
                if (assembly != null)
                    return assembly;
            }

            // Null means this handler did not find the assembly, leaving the load to fail or to
            // another handler.
            return null;
        }

        private static Assembly TryLoadAssembly(string path)
        {
            if (string.IsNullOrEmpty(path))
                return null;

            try
            {
                // Inside the try, so any exception, such as LoadFrom on a non-managed file,
                // becomes null and the search continues.
                if (!File.Exists(path))
                    return null;

                return Assembly.LoadFrom(path);
            }
            catch (Exception)
            {
                return null;
            }
        }
        #endregion
    }
}
