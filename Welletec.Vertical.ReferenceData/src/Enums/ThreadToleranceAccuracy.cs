namespace Welletec.Vertical.ReferenceData.Enums;

/// <summary>
/// Класс точности резьбового соединения
/// </summary>
public enum ThreadToleranceAccuracy
{
    /// <summary>
    /// Не указывается
    /// </summary>
    None,

    /// <summary>
    /// Точный
    /// </summary>
    Exact,

    /// <summary>
    /// Средний
    /// </summary>
    Normal,

    /// <summary>
    /// Грубый
    /// </summary>
    Rough,
}
