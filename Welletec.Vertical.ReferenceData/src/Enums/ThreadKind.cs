namespace Welletec.Vertical.ReferenceData.Enums;

/// <summary>
/// Вид резьбы
/// </summary>
public enum ThreadKind
{
    /// <summary>
    /// Внутренняя резьба
    /// </summary>
    Internal,

    /// <summary>
    /// Наружная резьба
    /// </summary>
    External,
}
