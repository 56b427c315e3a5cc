using System.ComponentModel;

namespace Welletec.Vertical.ReferenceData.Enums;

/// <summary>
/// Группа длин свинчивания
/// </summary>
public enum ThreadEngagementLengthGroup
{
    /// <summary>
    /// (нет)
    /// </summary>
    [DisplayName(typeof(Resources), nameof(Resources.ThreadingLengthGroup_None))]
    None,

    /// <summary>
    /// Короткие
    /// </summary>
    [DisplayName(typeof(Resources), nameof(Resources.ThreadingLengthGroup_Small))]
    Small,

    /// <summary>
    /// Нормальные
    /// </summary>
    [DisplayName(typeof(Resources), nameof(Resources.ThreadingLengthGroup_Normal))]
    Normal,

    /// <summary>
    /// Длинные
    /// </summary>
    [DisplayName(typeof(Resources), nameof(Resources.ThreadingLengthGroup_Large))]
    Large,
}
