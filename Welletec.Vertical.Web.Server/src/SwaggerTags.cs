/*
 * Defines eleven tag names as string constants and gathers them into the All array, in declaration
 * order, so every tag can be handled together.
 */
namespace Welletec.Vertical.Web.Server;

internal static class SwaggerTags
{
    /// <summary>
    /// Each const value is copied into the code that uses it when that code is built.
    /// </summary>
    public const string OBJECTS = "Objects";
    public const string OBJECT = "Object";
    public const string OBJECT_ATTRIBUTES = "Object attributes";
    public const string OBJECT_CHILDREN = "Object children";
    public const string OBJECT_FILES = "Object files";
    public const string OBJECT_NUMERATORS = "Object numerators";
    public const string OBJECT_PERMISSIONS = "Object permissions";
    public const string OBJECT_SECONDARY_VIEWS = "Object secondary views";
    public const string DOCUMENTATION_BUILDER = "Documentation builder";
    public const string DOCUMENTATION_PACKAGES = "Documentation packages";
    public const string DOCUMENTATION_TEMPLATES = "Documentation templates";
    
    /// <summary>
    /// A tag constant added above is not in All until it is also listed here.
    /// </summary>
    public static readonly string[] All =
    [
        OBJECTS,
        OBJECT,
        OBJECT_ATTRIBUTES,
        OBJECT_CHILDREN,
        OBJECT_FILES,
        OBJECT_NUMERATORS,
        OBJECT_PERMISSIONS,
        OBJECT_SECONDARY_VIEWS,
        DOCUMENTATION_BUILDER,
        DOCUMENTATION_PACKAGES,
        DOCUMENTATION_TEMPLATES
    ];
};
