using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace Welletec
{
  /// <summary>
  /// Содержит механизмы для поиска и подключения вспомогательных библиотек.
  /// </summary>
  internal static class AssemblyResolver
  {
    /// <summary>
    /// Имя участка данных домена приложения, сообщающего о том, что искатель был активирован.
    /// </summary>
    private const string ACTIVATION_DATA_NAME = "WelletecAssemblyResolverActivated";

    /// <summary>
    /// Имя участка данных домена приложения, хранящего множество путей для поиска библиотек.
    /// </summary>
    private const string PROBINGPATHS_DATA_NAME = "WelletecAssemblyResolverPaths";

    /// <summary>
    /// Имя переменной окружения 'Path'.
    /// </summary>
    private const string SYSTEM_PATH = "PATH";


    /// <summary>
    /// Показывает, что искатель был активирован.
    /// </summary>
    private static bool _IsActive;

    /// <summary>
    /// Инициализирует обработчик событий поиска.
    /// </summary>
    static AssemblyResolver()
    {
      // Инициализация вспомогательных библиотек (для Native-режима) по первоначальному списку путей
      if (AppDomain.CurrentDomain.GetData(PROBINGPATHS_DATA_NAME) != null)
        return;
      // The list is built only once per application domain. Later calls find it in the domain data
      // and reuse it, so any paths already added with AddProbingPath are kept.
      var paths = GetDefaultPaths();
      AppDomain.CurrentDomain.SetData(PROBINGPATHS_DATA_NAME, paths);

      // Добавление путей (для Native-режима) в переменную окружения
      var path = paths.Find(item => item.Contains(@"\Common"));
      // A missing PATH is treated as empty. The substring check stops the same folder being
      // appended again when the constructor runs more than once in the process.
      var systemPath = Environment.GetEnvironmentVariable(SYSTEM_PATH) ?? string.Empty;
      if (!string.IsNullOrEmpty(path) && !systemPath.Contains(path))
        Environment.SetEnvironmentVariable(SYSTEM_PATH, systemPath + ";" + path, EnvironmentVariableTarget.Process);
    }


    /// <summary>
    /// Активирует искатель.
    /// </summary>
    public static void Activate()
    {
      // The per-type flag is a quick exit. The domain-level flag below is the one that keeps the
      // handler from being subscribed twice when several copies of this type share one domain.
      if (_IsActive)
        return;
      if (AppDomain.CurrentDomain.GetData(ACTIVATION_DATA_NAME) != null)
      {
        _IsActive = true;
        return;
      }
      // Once subscribed, the handler is never removed, so activation lasts for the life of the
      // domain.
      AppDomain.CurrentDomain.AssemblyResolve += OnAssemblyResolve;
      AppDomain.CurrentDomain.SetData(ACTIVATION_DATA_NAME, true);
      _IsActive = true;
    }

    /// <summary>
    /// Добавляет путь для поиска библиотек.
    /// </summary>
    /// <param name="path">Путь для поиска библиотек.</param>
    public static void AddProbingPath(string path)
    {
      // The stored list is shared by reference, so adding to it here changes what every later
      // lookup sees.
      var paths = AppDomain.CurrentDomain.GetData(PROBINGPATHS_DATA_NAME) as List<string>;
      if (paths == null)
      {
        paths = GetDefaultPaths();
        AppDomain.CurrentDomain.SetData(PROBINGPATHS_DATA_NAME, paths);
      }
      // Empty paths are ignored. Duplicates are found by exact string comparison, so a path that
      // differs only in case or in a trailing separator is added again.
      if (string.IsNullOrEmpty(path))
        return;
      if (paths.Contains(path))
        return;
      paths.Add(path);
    }

    /// <summary>
    /// Возвращает библиотеку с указанным именем.
    /// </summary>
    /// <param name="assemblyFileName">Имя библиотеки.</param>
    /// <returns>Библиотека.</returns>
    public static System.Reflection.Assembly GetAssembly(string assemblyFileName)
    {
      if (string.IsNullOrEmpty(assemblyFileName))
        return null;

      // When no list is stored yet, a fresh default list is used for this call only and is not
      // saved.
      var paths = AppDomain.CurrentDomain.GetData(PROBINGPATHS_DATA_NAME) as List<string>;
      if (paths == null)
        paths = GetDefaultPaths();

      // The list order sets priority: the first folder holding the file wins, even if later
      // folders have another copy.
      foreach (var path in paths)
      {
        var assembly = TryLoadAssembly(Path.Combine(path, assemblyFileName));
        if (assembly != null)
          return assembly;
      }
      return null;
    }

    /// <summary>
    /// Возвращает путь к библиотеке с указанным именем.
    /// </summary>
    /// <param name="assemblyFileName">Имя файла библиотеки.</param>
    /// <returns>Путь к библиотеке.</returns>
    public static string GetAssemblyPath(string assemblyFileName)
    {
      if (string.IsNullOrEmpty(assemblyFileName))
        return null;

      var paths = AppDomain.CurrentDomain.GetData(PROBINGPATHS_DATA_NAME) as List<string>;
      if (paths == null)
        paths = GetDefaultPaths();

      foreach (var path in paths)
      {
        // This only checks that the file exists; the file is not loaded.
        var assemblyPath = Path.Combine(path, assemblyFileName);
        if (File.Exists(assemblyPath))
          return assemblyPath;
      }
      return null;
    }


    /// <summary>
    /// Возвращает первоначальный список путей для поиска библиотек.
    /// </summary>
    /// <returns>Список путей.</returns>
    private static List<string> GetDefaultPaths()
    {
      // The order of entries is the search order used by every lookup.
      var paths = new List<string>();

      // Рабочие локальные пути

      var executablePath = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
      paths.Add(executablePath);

      // Пути, зависящие от переменной окружения

      var installPath = Environment.GetEnvironmentVariable("WELLETEC_INSTALL_PATH", EnvironmentVariableTarget.Machine);
      if (string.IsNullOrEmpty(installPath))
        installPath = Environment.GetEnvironmentVariable("WELLETEC_INSTALL_PATH");
      if (string.IsNullOrEmpty(installPath))
      {
        if (string.IsNullOrEmpty(executablePath))
          return paths;

        // The fallback is the parent of this assembly's folder; for example, "C:\App\Vertical"
        // gives "C:\App".
        installPath = Path.GetFullPath(Path.Combine(executablePath, ".."));
      }

      // Пути, упакованные в приложения

      paths.Add(Path.Combine(installPath, "Commons", "net8.0"));
      // Satellite folders use both the full culture name and the short code; for example, "ru-RU"
      // gives "ru-RU" and "ru".
      paths.Add(Path.Combine(installPath, "Commons", "net8.0", CultureInfo.CurrentUICulture.Name));
      paths.Add(Path.Combine(installPath, "Commons", "net8.0", CultureInfo.CurrentUICulture.TwoLetterISOLanguageName));

      if (Environment.Is64BitProcess)
        paths.Add(Path.Combine(installPath, "Commons", "net8.0", "x64"));
      else
        paths.Add(Path.Combine(installPath, "Commons", "net8.0", "x86"));

      // Подключение нативных библиотек пакетов NuGet

      if (Directory.Exists(Path.Combine(installPath, "Commons", "net8.0", "runtimes"))
        && RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
      {
        // Native package folders are added only on Windows, and only when the "runtimes" folder is
        // present. The bitness of the folder must match the current process.
        if (Environment.Is64BitProcess)
          paths.Add(Path.Combine(installPath, "Commons", "net8.0", "runtimes", "win-x64", "native"));
        else
          paths.Add(Path.Combine(installPath, "Commons", "net8.0", "runtimes", "win-x86", "native"));
      }
      paths.Add(Path.Combine(installPath, @"Polynom\Bin\Client\net8.0"));
      paths.Add(Path.Combine(installPath, @"Polynom\Bin\Client\net8.0", CultureInfo.CurrentUICulture.Name));
      // This branch uses the three-letter language code, for example "rus", and not the two-letter
      // code used for Commons.
      paths.Add(Path.Combine(installPath, @"Polynom\Bin\Client\net8.0", CultureInfo.CurrentUICulture.ThreeLetterISOLanguageName));

      // Пути, хранящие специализированные плагины приложения.

      paths.Add(Path.Combine(installPath, "Vertical"));

      return paths;
    }

    /// <summary>
    /// Обрабатывает событие поиска библиотеки.
    /// </summary>
    /// <param name="sender">Источник события.</param>
    /// <param name="args">Параметры события.</param>
    /// <returns>Библиотека.</returns>
    private static System.Reflection.Assembly OnAssemblyResolve(object sender, ResolveEventArgs args)
    {
      var paths = AppDomain.CurrentDomain.GetData(PROBINGPATHS_DATA_NAME) as List<string>;
      if (paths == null)
        paths = GetDefaultPaths();

      var assemblyName = new System.Reflection.AssemblyName(args.Name);
      var fileName = assemblyName.Name + ".dll";
      foreach (var path in paths)
      {
        var assembly = TryLoadAssembly(Path.Combine(path, fileName));
        if (assembly != null)
          return assembly;
      }
      // Returning null lets the runtime go on to its own failure handling.
      return null;
    }

    /// <summary>
    /// Пытается загрузить библиотеку по указанному пути.
    /// </summary>
    /// <param name="path">Путь поиска библиотеки.</param>
    /// <returns>Библиотека (если удалось её загрузить).</returns>
    private static System.Reflection.Assembly TryLoadAssembly(string path)
    {
      if (string.IsNullOrEmpty(path))
        return null;
      try
      {
        if (!File.Exists(path))
          return null;
        // LoadFrom loads the assembly in the load-from context, so it resolves its own
        // dependencies next to this path.
        return System.Reflection.Assembly.LoadFrom(path);
      }
      catch (Exception)
      {
        // Any load error counts as not found, so the caller moves on to the next folder and no
        // exception is raised.
        return null;
      }
    }
  }
}
