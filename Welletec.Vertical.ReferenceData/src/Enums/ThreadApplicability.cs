namespace Welletec.Vertical.ReferenceData.Enums;

/// <summary>
/// Применимость степени точности
/// </summary>
public enum ThreadApplicability
{
    /// <summary>
    /// Не рекомендуется к применению
    /// </summary>
    UnRecommended,

    /// <summary>
    /// К применению допускается
    /// </summary>
    Normal,

    /// <summary>
    /// Рекомендуется к применению
    /// </summary>
    Recommended,
}
