namespace Welletec.Vertical.ReferenceData.Enums;

/// <summary>
/// Предпочтительность посадки
/// </summary>
public enum ThreadToleranceGroup
{
    /// <summary>
    /// Не указывается
    /// </summary>
    None,

    /// <summary>
    /// Посадки, обеспечивающие наиболее экономичное изготовление деталей
    /// </summary>
    Commercial,

    /// <summary>
    /// Посадки первого предпочтения
    /// </summary>
    FirstPlace,

    /// <summary>
    /// Посадки второго предпочтения
    /// </summary>
    SecondPlace,

    /// <summary>
    /// Дополнительные посадки третьего предпочтения
    /// </summary>
    ThirdPlace,

    /// <summary>
    /// Посадки не рекомендуется применять
    /// </summary>
    NotRecommended,
}
