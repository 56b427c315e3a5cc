using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Welletec
{
    /// <summary>
    /// Компонент разрешения имён сборок, обеспечивающий возможность загрузки неразрешимых исполняемым окружением сборок для текущего домена выполнения.
    /// </summary>
    /// <remarks>
    /// Для работы требуется установки компонента в домене выполнения до попытки загрузки зависимой сборки
    /// вручную посредством AppDomain.AssemblyResolve или при неявной такой загрузки при обращении
    /// к объекта зависимой сборки.
    /// </remarks>
    [SuppressMessage("Maintainability", "CA1506:Avoid excessive class coupling", Justification = "<Ожидание>")]
    internal static class AssemblyResolver
    {
        /// <summary>
        /// Имя свойства, подключаемого к текущему домену выполнения, по наличию которого определяется
        /// факт уже сделанной попытки активации динамического разрешения сборок.
        /// </summary>
        private const string ACTIVATION_DATA_NAME = "WelletecAssemblyResolverActivated";
        /// <summary>
        /// Имя свойства текущего домена выполнения, содержащего перечень путей поиска сборок.
        /// </summary>
        private const string PROBINGPATHS_DATA_NAME = "WelletecAssemblyResolverPaths";
        /// <summary>
        /// Системное имя переменной окружения, содержащей перечень путей поиска библиотек.
        /// </summary>
        private const string SYSTEM_PATH = "PATH";
        /// <summary>
        /// Признак того, что уже была попытка активации компонента.
        /// </summary>
        private static bool _IsActive = false;
        /// <summary>
        /// Статический конструктор, добавляющий в словарь текущего домена данных директорий стандартное перечня путей поиска сборок.
        /// </summary>
        static AssemblyResolver()
        {
            // The path list lives in domain data rather than a static field so that all loaded
            // copies of this class read and extend one shared list; only the first static
            // constructor creates it.
            if (AppDomain.CurrentDomain.GetData(PROBINGPATHS_DATA_NAME) != null) return;
            var defaults = GetDefaultPaths();
            AppDomain.CurrentDomain.SetData(PROBINGPATHS_DATA_NAME, defaults);
            // Find matches "\\Common" as a substring, so the first hit is normally the
            // "Commons\net8.0" folder after the executing assembly's folder; appending it to PATH
            // in this process lets native libraries placed there be found by the OS loader.
            var commonPath = defaults.Find(item => item.Contains("\\Common"));
            var systemPath = Environment.GetEnvironmentVariable(SYSTEM_PATH) ?? string.Empty;
            // The Contains check is a plain substring test, so a PATH that already holds a longer
            // path starting with the same text also counts as present and nothing is appended.
            if (!string.IsNullOrEmpty(commonPath) && !systemPath.Contains(commonPath))
            {
                Environment.SetEnvironmentVariable(SYSTEM_PATH, systemPath + ";" + commonPath, EnvironmentVariableTarget.Process);
            }
        }
        /// <summary>
        /// Активация работы компонента.
        /// </summary>
        public static void Activate()
        {
            if (_IsActive) return;
            // Another load of this assembly may already have subscribed; checking the domain data
            // keeps a second handler from probing the same folders twice.
            if (AppDomain.CurrentDomain.GetData(ACTIVATION_DATA_NAME) != null)
            {
                _IsActive = true;
                return;
            }
            // The handler is attached before the domain flag is set, and the flag is shared by
            // every copy of this class loaded in the process, so only the first copy subscribes
            // and later copies just mark themselves active.
            AppDomain.CurrentDomain.AssemblyResolve += OnAssemblyResolve;
            AppDomain.CurrentDomain.SetData(ACTIVATION_DATA_NAME, true);
            _IsActive = true;
        }
        /// <summary>
        /// Добавляет в список директорий директории.
        /// </summary>
        /// <param name="path">Полный путь к директории содержимого расширения.</param>
        public static void AddProbingPath(string path)
        {
            // When no list exists yet, a fresh default list is stored first, so even an empty path
            // argument leaves the shared list initialised.
            var probingPaths = AppDomain.CurrentDomain.GetData(PROBINGPATHS_DATA_NAME) as List<string>;
            if (probingPaths == null)
            {
                probingPaths = GetDefaultPaths();
                AppDomain.CurrentDomain.SetData(PROBINGPATHS_DATA_NAME, probingPaths);
            }
            if (string.IsNullOrEmpty(path)) return;
            // Comparison is ordinal and case-sensitive, so the same folder spelled with different
            // case or a trailing separator is added again.
            if (probingPaths.Contains(path)) return;
            probingPaths.Add(path);
        }
        /// <summary>
        /// Метод выполняет загрузку сборки с указанным именем.
        /// </summary>
        /// <param name="assemblyFileName">Имя файла сборки, которую требуется загрузить.</param>
        /// <returns>Сборка, если она успешно загружена; иначе - <see langword="null"/>.</returns>
        /// <remarks>Компонент выполняет загрузку сборки из хранимых во внутренних настройках директорий
        /// посредством метода "Assembly.LoadFrom".
        /// </remarks>
        public static Assembly? GetAssembly(string assemblyFileName)
        {
            if (string.IsNullOrEmpty(assemblyFileName)) return null;
            var probingPaths = AppDomain.CurrentDomain.GetData(PROBINGPATHS_DATA_NAME) as List<string>;
            // Unlike AddProbingPath, the default list built here is not stored, so it is rebuilt
            // on each call until something stores one.
            if (probingPaths == null)
            {
                probingPaths = GetDefaultPaths();
            }
            foreach (var item in probingPaths)
            {
                Assembly? assembly = TryLoadAssembly(Path.Combine(item, assemblyFileName));
                if (assembly != null) return assembly;
            }
            return null;
        }
        /// <summary>
        /// Метод выполняет определения пути файла сборки с указанным именем.
        /// </summary>
        /// <param name="assemblyFileName">Имя файла сборки.</param>
        /// <returns>Путь к файлу успешно если найден; иначе - <see langword="null"/>.</returns>
        /// <remarks>Компонент выполняет поиск файла сборки в хранимых во внутренних настройках директориях.
        /// </remarks>
        public static string? GetAssemblyPath(string assemblyFileName)
        {
            if (string.IsNullOrEmpty(assemblyFileName)) return null;
            var probingPaths = AppDomain.CurrentDomain.GetData(PROBINGPATHS_DATA_NAME) as List<string>;
            if (probingPaths == null)
            {
                probingPaths = GetDefaultPaths();
            }
            foreach (var item in probingPaths)
            {
                string file = Path.Combine(item, assemblyFileName);
                if (File.Exists(file)) return file;
            }
            return null;
        }
        /// <summary>
        /// Метод возвращает перечень путей загрузки для домена приложения по умолчанию.
        /// </summary>
        /// <returns>Перечень путей домена приложения.</returns>
        private static List<string> GetDefaultPaths()
        {
            var result = new List<string>();
            result.Add(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)!);
            // The machine-level variable wins over the process value; if neither is set, the
            // parent of the executing assembly's folder is taken as the install root.
            string? installPath = Environment.GetEnvironmentVariable("WELLETEC_INSTALL_PATH", EnvironmentVariableTarget.Machine);
            if (string.IsNullOrEmpty(installPath))
            {
                installPath = Environment.GetEnvironmentVariable("WELLETEC_INSTALL_PATH");

            }
            if (string.IsNullOrEmpty(installPath))
            {
                string? rootDirectoryPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                // Without a folder for the executing assembly, only that first entry is returned
                // and no install subfolders are probed.
                if (string.IsNullOrEmpty(rootDirectoryPath)) return result;
                installPath = Path.GetFullPath(Path.Combine(rootDirectoryPath, ".."));
            }
            result.Add(Path.Combine(installPath, "Commons", "net8.0"));
            // Culture subfolders let satellite resource assemblies be found: for "ru-RU" the full
            // name and then "ru" are both probed.
            result.Add(Path.Combine(installPath, "Commons", "net8.0", CultureInfo.CurrentUICulture.Name));
            result.Add(Path.Combine(installPath, "Commons", "net8.0", CultureInfo.CurrentUICulture.TwoLetterISOLanguageName));
            if (Environment.Is64BitProcess)
            {
                result.Add(Path.Combine(installPath, "Commons", "net8.0", "x64"));
            }
            else
            {
                result.Add(Path.Combine(installPath, "Commons", "net8.0", "x86"));
            }
            // Native runtime folders are probed only on Windows and only when a "runtimes" folder
            // is installed, with the one matching the process bitness.
            if (Directory.Exists(Path.Combine(installPath, "Commons", "net8.0", "runtimes")) && RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                if (Environment.Is64BitProcess)
                {
                    result.Add(Path.Combine(installPath, "Commons", "net8.0", "runtimes", "win-x64", "native"));
                }
                else
                {
                    result.Add(Path.Combine(installPath, "Commons", "net8.0", "runtimes", "win-x86", "native"));
                }
            }
            result.Add(Path.Combine(installPath, "Polynom\\Bin\\Client\\net8.0"));
            result.Add(Path.Combine(installPath, "Polynom\\Bin\\Client\\net8.0", CultureInfo.CurrentUICulture.Name));
            // This entry uses the three-letter language name, unlike the two-letter one used under
            // Commons.
            result.Add(Path.Combine(installPath, "Polynom\\Bin\\Client\\net8.0", CultureInfo.CurrentUICulture.ThreeLetterISOLanguageName));
            result.Add(Path.Combine(installPath, "Vertical"));
            return result;
        }
        /// <summary>
        /// Обработчик события "AppDomain.AssemblyResolve", выполняемого при попытке разрешить сборку, не определяемую
        /// стандартным окружением о текущей среде выполнения.
        /// </summary>
        /// <param name="sender">Компонент-инициатор вызова метода.</param>
        /// <param name="args">Информация для разрешения динамической ссылки.</param>
        /// <returns>Сборка, если она успешно загружена; иначе - <see langword="null"/>.</returns>
        /// <remarks>Компонент выполняет загрузку сборки из хранимых во внутренних настройках директорий
        /// посредством метода "Assembly.LoadFrom".
        /// </remarks>
        private static Assembly? OnAssemblyResolve(object? sender, ResolveEventArgs args)
        {
            var probingPaths = AppDomain.CurrentDomain.GetData(PROBINGPATHS_DATA_NAME) as List<string>;
            if (probingPaths == null)
            {
                probingPaths = GetDefaultPaths();
            }
            // Only the simple name is used, so version, culture and public key token in the
            // request are ignored and the first file found in list order is returned.
            var assemblyName = new AssemblyName(args.Name);
            var fileName = assemblyName.Name + ".dll";
            foreach (var item in probingPaths)
            {
                Assembly? assembly = TryLoadAssembly(Path.Combine(item, fileName));
                if (assembly != null) return assembly;
            }
            return null;
        }
        /// <summary>
        /// Метод выполняет попытку загрузить сборку из файла по указанному пути.
        /// </summary>
        /// <param name="path">Путь к файлу, из которого выполняется попытка загрузки сборки.</param>
        /// <returns>Сборка, если она успешно загружена; иначе - <see langword="null"/>.</returns>
        private static Assembly? TryLoadAssembly(string path)
        {
            if (string.IsNullOrEmpty(path)) return null;
            try
            {
                // Any load failure, such as a bad image or a locked file, is turned into null so
                // probing continues with the next folder instead of failing the resolve.
                if (!File.Exists(path)) return null;
                // LoadFrom returns an already loaded assembly for the same path, so repeated
                // resolves of one file do not load it twice.
                return Assembly.LoadFrom(path);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
