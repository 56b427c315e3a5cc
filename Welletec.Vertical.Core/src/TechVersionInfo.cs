/*
 * Holds a four-part model version, built from numbers or from a DTO, and converts back to a DTO or
 * to dotted text.
 */
using Welletec.Vertical.Core.DataModels;

namespace Welletec.Vertical.Core;

/// <summary>
/// Информация о версии модели.
/// </summary>
public class TechVersionInfo
{
    public TechVersionInfo(uint major, uint minor, uint patch, uint build)
    {
        Major = major;
        Minor = minor;
        Patch = patch;
        Build = build;
    }

    public TechVersionInfo(TechVersionInfoDto data) : this(data.Major, data.Minor, data.Patch, data.Build)
    {
    }

    public uint Major { get; }

    public uint Minor { get; }

    public uint Patch { get; }

    public uint Build { get; }

    public TechVersionInfoDto ToDto() => new() { Major = Major, Minor = Minor, Patch = Patch, Build = Build };

    public override string ToString() => $"{Major}.{Minor}.{Patch}.{Build}";
}
