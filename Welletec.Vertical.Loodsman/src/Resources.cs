using System.Globalization;
using System.Resources;

namespace Welletec.Vertical.Loodsman;

/// <summary>
/// Texts of this part, embedded from Resources.resx under this type's full name. A key that has no
/// text gives "".
/// </summary>
internal static class Resources
{
    private static ResourceManager? _ResourceManager;

    internal static CultureInfo? Culture { get; set; }

    public static ResourceManager ResourceManager =>
        _ResourceManager ?? (_ResourceManager = new ResourceManager(typeof(Resources)));

    public static string ModeIsNotSupported => GetString("ModeIsNotSupported", string.Empty);

    private static string GetString(string resourceKey, string defaultValue) =>
        ResourceManager.GetString(resourceKey, Culture) ?? defaultValue;
}
