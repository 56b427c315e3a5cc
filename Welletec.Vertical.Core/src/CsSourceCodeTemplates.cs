/*
 * Loads four text templates once, in the static constructor, from resources of the executing
 * assembly and exposes them as read-only strings. If a lookup returns null, the field holds an
 * empty string, so readers never see null.
 */
using Welletec.Extensions;

namespace Welletec.Vertical.Core;

internal static class CsSourceCodeTemplates {
    internal static readonly string Project;
    internal static readonly string ProjectAssemblyInfo;
    internal static readonly string Class;
    internal static readonly string Extensions;

    /// <summary>
    /// This runs before any field is first read, so each template is looked up only once.
    /// </summary>
    static CsSourceCodeTemplates() {
        var assembly = System.Reflection.Assembly.GetExecutingAssembly();
        CsSourceCodeTemplates.Project = assembly.GetTextResource("Scripting\\Templates\\ProjectSource.csproj") ?? string.Empty;
        CsSourceCodeTemplates.ProjectAssemblyInfo = assembly.GetTextResource("Scripting\\Templates\\AssemblyInfoSource.cs") ?? string.Empty;
        CsSourceCodeTemplates.Class = assembly.GetTextResource("Scripting\\Templates\\ClassSource.cs") ?? string.Empty;
        CsSourceCodeTemplates.Extensions = assembly.GetTextResource("Scripting\\Templates\\ExtensionsSource.cs") ?? string.Empty;
    }
}
