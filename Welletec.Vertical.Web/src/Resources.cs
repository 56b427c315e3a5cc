/*
 * Lazily creates one ResourceManager tied to this type and looks up localized strings for the
 * settable Culture, falling back to a caller default.
 */
using System.Globalization;
using System.Resources;

namespace Welletec.Vertical.Web;

public static class Resources
{
    private static ResourceManager? _ResourceManager;

    internal static CultureInfo? Culture { get; set; }

    public static ResourceManager ResourceManager =>
        _ResourceManager ?? (_ResourceManager = new ResourceManager(typeof(Resources)));

    private static string? GetString(string resourceKey, string? defaultValue = null) =>
        ResourceManager.GetString(resourceKey, Culture) ?? defaultValue;
}
