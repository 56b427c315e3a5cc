// Stand-in for the texts of the maker's Welletec.Common library, which no registry serves.
// The texts are in Resources.resx, embedded as "Welletec.Resources.resources".
namespace Welletec;

/// <summary>Texts shared by the Welletec libraries.</summary>
public static class Resources
{
    private static System.Resources.ResourceManager? _ResourceManager;

    public static System.Resources.ResourceManager ResourceManager =>
        _ResourceManager ??= new System.Resources.ResourceManager(typeof(Resources));

    /// <summary>The value has an incorrect format.</summary>
    public static string ValueHasIncorrectFormat => GetString(nameof(ValueHasIncorrectFormat));

    /// <summary>The data format is not supported.</summary>
    public static string DataFormatNotSupported => GetString(nameof(DataFormatNotSupported));

    /// <summary>No valid license was found.</summary>
    public static string LicenseFail => GetString(nameof(LicenseFail));

    /// <summary>The license cannot be used now.</summary>
    public static string LicenseUnavailable => GetString(nameof(LicenseUnavailable));

    /// <summary>The license period is over.</summary>
    public static string LicenseExpired => GetString(nameof(LicenseExpired));

    /// <summary>Undefined.</summary>
    public static string ValueType_None => GetString(nameof(ValueType_None));

    /// <summary>Boolean.</summary>
    public static string ValueType_Boolean => GetString(nameof(ValueType_Boolean));

    /// <summary>Integer.</summary>
    public static string ValueType_Integer => GetString(nameof(ValueType_Integer));

    /// <summary>Floating-point number.</summary>
    public static string ValueType_Double => GetString(nameof(ValueType_Double));

    /// <summary>String.</summary>
    public static string ValueType_String => GetString(nameof(ValueType_String));

    /// <summary>Binary string.</summary>
    public static string ValueType_Binary => GetString(nameof(ValueType_Binary));

    private static string GetString(string key) => ResourceManager.GetString(key) ?? string.Empty;
}
