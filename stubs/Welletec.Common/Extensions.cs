// Stand-in for the maker's Welletec.Common extension methods (namespace Welletec.Extensions),
// which no registry serves.
using System.Reflection;

namespace Welletec.Extensions;

public static class ExceptionExtensions
{
    /// <summary>The message of the exception followed by those of its inner exceptions, each once.</summary>
    public static string GetMessage(this Exception exception)
    {
        var messages = new List<string>();
        for (var current = exception; current != null; current = current.InnerException)
            if (!string.IsNullOrWhiteSpace(current.Message) && !messages.Contains(current.Message))
                messages.Add(current.Message);
        return string.Join(" ", messages);
    }
}

public static class EnumExtensions
{
    /// <summary>
    /// The text named by the member's <see cref="DisplayNameAttribute"/> (read through the
    /// resources class's ResourceManager), or the member name when it has none.
    /// </summary>
    public static string GetDisplayName(this Enum value) =>
        value.GetType().GetField(value.ToString())?.GetCustomAttribute<DisplayNameAttribute>()?.DisplayName ?? value.ToString();
}

public static class AssemblyExtensions
{
    /// <summary>
    /// The text of a file embedded in the assembly, or null when there is none. The name is the
    /// file's path in the project, with '\' or '/' between folders; it maps to the manifest
    /// resource name "&lt;assembly name&gt;.&lt;path with '.' between folders&gt;", so
    /// "Scripting\Templates\ProjectSource.csproj" in Welletec.Vertical.Core is found under
    /// "Welletec.Vertical.Core.Scripting.Templates.ProjectSource.csproj": embed the file with that
    /// LogicalName.
    /// </summary>
    public static string? GetTextResource(this Assembly assembly, string name)
    {
        using var stream = assembly.GetManifestResourceStream($"{assembly.GetName().Name}.{name.Replace('\\', '.').Replace('/', '.')}");
        if (stream == null)
            return null;
        using var reader = new StreamReader(stream);
        return reader.ReadToEnd();
    }
}
