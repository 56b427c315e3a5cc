/*
 * Keeps one ordered list of directories in the app domain's data and loads assemblies from the
 * first directory that holds a matching file. The static constructor builds that list once per
 * domain and appends the first entry containing "\Common" to the process PATH. Activate hooks the
 * domain's AssemblyResolve event, so failed loads are retried by simple name across the list.
 * GetAssembly and GetAssemblyPath run the same first-match search on demand, and AddProbingPath
 * adds entries to the shared list.
 */
namespace Welletec;

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;

/// Default resolver of all handled assemblies ///
internal static class AssemblyResolver
{
    private const String ACTIVATION_DATA_NAME = "WelletecAssemblyResolverActivated";
    private const String PROBINGPATHS_DATA_NAME = "WelletecAssemblyResolverPaths";
    private const String SYSTEM_PATH = "PATH";

    private static Boolean _IsActive;

    static AssemblyResolver()
    {
        // Domain data outlives this type, so if the list is already stored, both the rebuild and
        // the PATH change are skipped.
        Object? pathData = AppDomain.CurrentDomain.GetData(name: PROBINGPATHS_DATA_NAME);

        if (pathData != null)
            return;

        List<String> paths = GetDefaultPaths();

        AppDomain.CurrentDomain.SetData(name: PROBINGPATHS_DATA_NAME, data: paths);

        // The "\Common" substring also matches the "Commons" entries, so this finds the first of
        // them, e.g. <install>\Commons\net8.0.
        String? commonPath = paths.Find((String item) => item.Contains("\\Common"));

        String system = Environment.GetEnvironmentVariable(SYSTEM_PATH) ?? String.Empty;

        // The PATH check prevents adding the same directory again.
        if (!String.IsNullOrEmpty(commonPath) && !system.Contains(commonPath))
            Environment.SetEnvironmentVariable(SYSTEM_PATH, $"{system};{commonPath}", EnvironmentVariableTarget.Process);
    }

    public static void Activate()
    {
        if (_IsActive)
            return;

        // If the flag is already set in domain data, this copy does not subscribe again and only
        // marks itself active.
        if (AppDomain.CurrentDomain.GetData(name: ACTIVATION_DATA_NAME) != null)
        {
            _IsActive = true;
            return;
        }

        AppDomain.CurrentDomain.AssemblyResolve += OnAssemblyResolve;
        // The flag is written after subscribing, so later callers that see it skip subscribing.
        AppDomain.CurrentDomain.SetData(name: ACTIVATION_DATA_NAME, data: true);
        _IsActive = true;
    }

    public static void AddProbingPath(String path)
    {
        // The list is changed in place, so additions are seen by every later lookup through domain
        // data.
        if (AppDomain.CurrentDomain.GetData(name: PROBINGPATHS_DATA_NAME) is not List<String> paths)
            AppDomain.CurrentDomain.SetData(name: PROBINGPATHS_DATA_NAME, data: paths = GetDefaultPaths());

        if (String.IsNullOrEmpty(path))
            return;

        if (paths.Contains(path))
            return;

        // New entries go to the end, so default directories are searched first.
        paths.Add(path);
    }

    public static Assembly? GetAssembly(String assemblyFileName)
    {
        if (String.IsNullOrEmpty(assemblyFileName))
            return null;

        if (AppDomain.CurrentDomain.GetData(name: PROBINGPATHS_DATA_NAME) is not List<String> paths)
            paths = GetDefaultPaths();

        foreach (String probingPath in paths)
        {
            // A missing or unloadable file gives null here, so the search moves on to the next
            // directory.
            Assembly? assembly = TryLoadAssembly(path: Path.Combine(probingPath, assemblyFileName));

            if (assembly != null)
                return assembly;
        }

        return null;
    }

    public static String? GetAssemblyPath(String assemblyFileName)
    {
        if (String.IsNullOrEmpty(assemblyFileName))
            return null;

        if (AppDomain.CurrentDomain.GetData(name: PROBINGPATHS_DATA_NAME) is not List<String> paths)
            paths = GetDefaultPaths();

        foreach (String probingPath in paths)
        {
            String fileName = Path.Combine(probingPath, assemblyFileName);

            // This only checks that the file exists and does not load it.
            if (File.Exists(path: fileName))
                return fileName;
        }

        return null;
    }

    private static List<String> GetDefaultPaths()
    {
        List<String> paths = new();

        // The executing assembly's own directory is always searched first.
        paths.Add(item: Path.GetDirectoryName(path: Assembly.GetExecutingAssembly().Location)!);

        // The machine-level variable wins over the process-level one.
        String? installPath = Environment.GetEnvironmentVariable(variable: "WELLETEC_INSTALL_PATH", target: EnvironmentVariableTarget.Machine);

        if (String.IsNullOrEmpty(installPath))
            installPath = Environment.GetEnvironmentVariable(variable: "WELLETEC_INSTALL_PATH");

        if (String.IsNullOrEmpty(installPath))
        {
            String? directory = Path.GetDirectoryName(path: Assembly.GetExecutingAssembly().Location);

            if (String.IsNullOrEmpty(directory))
                return paths;

            // When neither variable is set, the parent of this assembly's directory is used, e.g.
            // C:\App\Vertical gives C:\App.
            installPath = Path.GetFullPath(path: Path.Combine(path1: directory, path2: ".."));
        }

        paths.Add(item: Path.Combine(path1: installPath, path2: "Commons", path3: "net8.0"));
        // With UI culture de-DE this adds ...\net8.0\de-DE, then ...\net8.0\de on the next line.
        paths.Add(item: Path.Combine(path1: installPath, path2: "Commons", path3: "net8.0", path4: CultureInfo.CurrentUICulture.Name));
        paths.Add(item: Path.Combine(path1: installPath, path2: "Commons", path3: "net8.0", path4: CultureInfo.CurrentUICulture.TwoLetterISOLanguageName));

        // http://msdn.microsoft.com/ru-ru/library/17f2t662(vs.80).aspx

        if (Environment.Is64BitProcess)
            paths.Add(item: Path.Combine(path1: installPath, path2: "Commons", path3: "net8.0", path4: "x64"));
        else
            paths.Add(item: Path.Combine(path1: installPath, path2: "Commons", path3: "net8.0", path4: "x86"));

        // https://learn.microsoft.com/en-us/dotnet/core/deploying/native-aot/interop
        // http://msdn.microsoft.com/ru-ru/library/17f2t662(vs.80).aspx

        if (Directory.Exists(path: Path.Combine(path1: installPath, path2: "Commons", path3: "net8.0", path4: "runtimes")) && RuntimeInformation.IsOSPlatform(osPlatform: OSPlatform.Windows))
        {
            // Native runtime folders are added only on Windows and only when a "runtimes"
            // directory exists.
            if (Environment.Is64BitProcess)
                paths.Add(item: Path.Combine(installPath, "Commons", "net8.0", "runtimes", "win-x64", "native"));
            else
                paths.Add(item: Path.Combine(installPath, "Commons", "net8.0", "runtimes", "win-x86", "native"));
        }

        paths.Add(item: Path.Combine(path1: installPath, path2: "Polynom\\Bin\\Client\\net8.0"));
        paths.Add(item: Path.Combine(path1: installPath, path2: "Polynom\\Bin\\Client\\net8.0", path3: CultureInfo.CurrentUICulture.Name));
        // This uses the three-letter name, e.g. "deu" for German.
        paths.Add(item: Path.Combine(path1: installPath, path2: "Polynom\\Bin\\Client\\net8.0", path3: CultureInfo.CurrentUICulture.ThreeLetterISOLanguageName));

        paths.Add(item: Path.Combine(path1: installPath, path2: "Vertical"));

        return paths;
    }

    private static Assembly? OnAssemblyResolve(Object? sender, ResolveEventArgs args)
    {
        if (AppDomain.CurrentDomain.GetData(name: PROBINGPATHS_DATA_NAME) is not List<String> paths)
            paths = GetDefaultPaths();

        AssemblyName name = new(assemblyName: args.Name);

        String fileName = $"{name.Name}.dll";

        foreach (String probingPath in paths)
        {
            Assembly? assembly = TryLoadAssembly(path: Path.Combine(path1: probingPath, path2: fileName));

            if (assembly != null)
                return assembly;
        }

        // Returning null lets the runtime report the original load failure.
        return null;
    }

    private static Assembly? TryLoadAssembly(String? path)
    {
        if (String.IsNullOrEmpty(path))
            return null;

        try
        {
            // Any exception from the existence check or LoadFrom is caught and becomes null, so a
            // bad file does not stop the search.
            if (!File.Exists(path: path))
                return null;

            return Assembly.LoadFrom(assemblyFile: path);
        }
        catch (Exception)
        {
            return null;
        }
    }

    private static class Handlers
    {
        /// <summary>
        /// Resolver of referenced assemblies
        /// </summary>
        public static ResolveEventHandler? Resolver;
    }
}
