namespace Welletec.Vertical.Core;

/// <summary>(Resource: Versions)</summary>
internal static class Versions {
    /// <summary>(Resource: Versions_FirstRelease)</summary>
    public static readonly TechVersionInfo FirstRelease = new(40, 0, 0, 0);

    /// <summary>(Resource: Current)</summary>
    public static readonly TechVersionInfo Current = Versions.FirstRelease;
}
