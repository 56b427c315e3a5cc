namespace Welletec.Vertical.ReferenceData.Enums;

/// <summary>
/// Идентификатор вида геометрической характеристики
/// </summary>
public enum GeometricalCharacteristicKind
{
    /// <summary>
    /// (без имени)
    /// </summary>
    None,

    /// <summary>
    /// Допуск положения
    /// </summary>
    PositionTolerance,

    /// <summary>
    /// Допуск формы
    /// </summary>
    FormTolerance,

    /// <summary>
    /// Суммарный допуск
    /// </summary>
    SummaryTolerance,
}
