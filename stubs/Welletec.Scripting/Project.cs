// Stand-in for the maker's Welletec.Scripting project builder (Project, its build result and
// compilation log), which no registry serves. It reads a C# project file and compiles its sources
// in memory with Roslyn (NuGet Microsoft.CodeAnalysis.CSharp) instead of running MSBuild.
using System.Xml.Linq;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;

namespace Welletec.Scripting;

/// <summary>Severity of a compilation log entry, in ascending order.</summary>
public enum MessageLevel
{
    Info,
    Warning,
    Error,
}

/// <summary>One compiler message.</summary>
public class CompilationLogEntry
{
    public MessageLevel Level { get; init; }

    /// <summary>File path relative to the project folder; empty for messages without a source location.</summary>
    public string FileName { get; init; } = string.Empty;

    /// <summary>Character offset of the start of the span in the file.</summary>
    public int StartPosition { get; init; }

    /// <summary>Character offset of the end of the span in the file.</summary>
    public int EndPosition { get; init; }

    public string Code { get; init; } = string.Empty;

    public string Message { get; init; } = string.Empty;
}

/// <summary>Result of <see cref="Project.Build"/>.</summary>
public class BuildResult
{
    public bool Success { get; init; }

    /// <summary>The built assembly; null when the build failed.</summary>
    public byte[]? Assembly { get; init; }

    public List<CompilationLogEntry> CompilationLog { get; init; } = [];
}

/// <summary>A C# project file and the items it names.</summary>
public class Project
{
    // The usings the .NET SDK generates for a library project with ImplicitUsings enabled.
    private static readonly string[] _ImplicitUsings =
        ["System", "System.Collections.Generic", "System.IO", "System.Linq", "System.Net.Http", "System.Threading", "System.Threading.Tasks"];

    private readonly string _Directory;
    private readonly XDocument _Xml;

    private Project(string path, XDocument xml)
    {
        _Directory = Path.GetDirectoryName(Path.GetFullPath(path))!;
        _Xml = xml;
    }

    public static Project Load(string csprojPath) => new(csprojPath, XDocument.Load(csprojPath));

    /// <summary>
    /// Compiles the project's sources to a library in memory. Returns null when the project has no
    /// source to compile.
    /// </summary>
    public BuildResult? Build()
    {
        var sources = GetSourceFiles();
        if (sources.Count == 0)
            return null;

        var parseOptions = new CSharpParseOptions(LanguageVersion.Latest);
        var trees = sources.Select(file => CSharpSyntaxTree.ParseText(File.ReadAllText(file), parseOptions, file)).ToList();
        if (IsTrue(GetProperty("ImplicitUsings")))
            trees.Add(CSharpSyntaxTree.ParseText(string.Concat(_ImplicitUsings.Select(item => $"global using global::{item};\n")), parseOptions));

        var options = new CSharpCompilationOptions(OutputKind.DynamicallyLinkedLibrary,
            nullableContextOptions: IsTrue(GetProperty("Nullable")) ? NullableContextOptions.Enable : NullableContextOptions.Disable,
            allowUnsafe: IsTrue(GetProperty("AllowUnsafeBlocks")));
        var assemblyName = GetProperty("AssemblyName") ?? Path.GetFileNameWithoutExtension(_Directory);
        var compilation = CSharpCompilation.Create(assemblyName, trees, GetReferences(), options);

        using var stream = new MemoryStream();
        var emitResult = compilation.Emit(stream);
        var log = emitResult.Diagnostics
            .Where(item => item.Severity != DiagnosticSeverity.Hidden)
            .Select(ToLogEntry)
            .ToList();

        return new BuildResult
        {
            Success = emitResult.Success,
            Assembly = emitResult.Success ? stream.ToArray() : null,
            CompilationLog = log,
        };
    }

    private CompilationLogEntry ToLogEntry(Diagnostic diagnostic)
    {
        var location = diagnostic.Location;
        var inSource = location.IsInSource && !string.IsNullOrEmpty(location.SourceTree?.FilePath);

        return new CompilationLogEntry
        {
            Level = diagnostic.Severity switch
            {
                DiagnosticSeverity.Error => MessageLevel.Error,
                DiagnosticSeverity.Warning => MessageLevel.Warning,
                _ => MessageLevel.Info,
            },
            FileName = inSource ? Path.GetRelativePath(_Directory, location.SourceTree!.FilePath) : string.Empty,
            StartPosition = inSource ? location.SourceSpan.Start : 0,
            EndPosition = inSource ? location.SourceSpan.End : 0,
            Code = diagnostic.Id,
            Message = diagnostic.GetMessage(),
        };
    }

    /// <summary>
    /// The project's &lt;Compile Include&gt; items (';'-separated, wildcards allowed); without any,
    /// every .cs file under the project folder except bin/ and obj/, as the SDK does.
    /// </summary>
    private List<string> GetSourceFiles()
    {
        var includes = Items("Compile").Select(item => (string?)item.Attribute("Include")).OfType<string>().ToList();
        if (includes.Count == 0)
            return Directory.GetFiles(_Directory, "*.cs", SearchOption.AllDirectories)
                .Where(file => !IsBuildOutput(file))
                .Order(StringComparer.Ordinal)
                .ToList();

        return includes
            .SelectMany(item => item.Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
            .SelectMany(Expand)
            .Distinct()
            .ToList();
    }

    /// <summary>
    /// The dlls the project names in &lt;Reference&gt; items (HintPath, else Include as a path); without
    /// any, the dlls in the project folder. Then the running framework's assemblies whose names are
    /// not taken yet.
    /// </summary>
    private List<MetadataReference> GetReferences()
    {
        var paths = Items("Reference")
            .Select(item => item.Elements().FirstOrDefault(element => element.Name.LocalName == "HintPath")?.Value ?? (string?)item.Attribute("Include"))
            .OfType<string>()
            .Select(item => Path.GetFullPath(Path.Combine(_Directory, item.Trim().Replace('\\', '/'))))
            .Where(File.Exists)
            .ToList();
        if (paths.Count == 0)
            paths = Directory.GetFiles(_Directory, "*.dll").ToList();

        var names = new HashSet<string>(paths.Select(Path.GetFileNameWithoutExtension).OfType<string>(), StringComparer.OrdinalIgnoreCase);
        var platform = ((AppContext.GetData("TRUSTED_PLATFORM_ASSEMBLIES") as string) ?? string.Empty)
            .Split(Path.PathSeparator, StringSplitOptions.RemoveEmptyEntries)
            .Where(path => names.Add(Path.GetFileNameWithoutExtension(path)));

        return paths.Concat(platform).Select(path => (MetadataReference)MetadataReference.CreateFromFile(path)).ToList();
    }

    private IEnumerable<string> Expand(string include)
    {
        include = include.Replace('\\', '/');
        if (!include.Contains('*'))
            return [Path.GetFullPath(Path.Combine(_Directory, include))];

        var recursive = include.Contains("**");
        var directory = Path.GetFullPath(Path.Combine(_Directory, include[..(include.LastIndexOf('/', include.IndexOf('*')) + 1)]));
        if (!Directory.Exists(directory))
            return [];

        return Directory.GetFiles(directory, Path.GetFileName(include), recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly)
            .Where(file => !IsBuildOutput(file))
            .Order(StringComparer.Ordinal);
    }

    private bool IsBuildOutput(string file)
    {
        var first = Path.GetRelativePath(_Directory, file).Split(Path.DirectorySeparatorChar)[0];
        return first is "bin" or "obj";
    }

    private IEnumerable<XElement> Items(string name) =>
        _Xml.Descendants().Where(element => element.Name.LocalName == name && element.Parent?.Name.LocalName == "ItemGroup");

    private string? GetProperty(string name) =>
        _Xml.Descendants().LastOrDefault(element => element.Name.LocalName == name && element.Parent?.Name.LocalName == "PropertyGroup")?.Value.Trim();

    private static bool IsTrue(string? value) => value is not null && (value.Equals("enable", StringComparison.OrdinalIgnoreCase) || value.Equals("true", StringComparison.OrdinalIgnoreCase));
}
