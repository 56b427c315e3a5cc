namespace Welletec.Vertical.ReferenceData.Enums;

/// <summary>
/// Идентификатор геометрической характеристики
/// </summary>
public enum GeometricalCharacteristics
{
    /// <summary>
    /// None is 0, so it is the default for an unset field of this type. The members after it take
    /// implicit values 1, 2, 3 and so on in declaration order. Inserting or reordering a member
    /// renumbers every later one. By default, System.Text.Json writes enums as these numbers, so
    /// add new members only at the end.
    /// </summary>
    None,

    /// <summary>
    /// Прямолинейности
    /// </summary>
    Straightness,

    /// <summary>
    /// Плоскостности
    /// </summary>
    Flatness,

    /// <summary>
    /// Круглости
    /// </summary>
    Circularity,

    /// <summary>
    /// Цилиндричности
    /// </summary>
    Cylindricity,

    /// <summary>
    /// Профиля продольного сечения
    /// </summary>
    ProfileOfLongitudinalSection,

    /// <summary>
    /// Параллельности
    /// </summary>
    Parallelism,

    /// <summary>
    /// Перпендикулярности
    /// </summary>
    Perpendicularity,

    /// <summary>
    /// Наклона
    /// </summary>
    Angularity,

    /// <summary>
    /// Концентричности
    /// </summary>
    Concentricity,

    /// <summary>
    /// Симметричности
    /// </summary>
    Symmetry,

    /// <summary>
    /// Позиционное отклонение
    /// </summary>
    Position,

    /// <summary>
    /// Пересечения осей
    /// </summary>
    IntersectionOfAxes,

    /// <summary>
    /// Радиальное биение
    /// </summary>
    CircularRunout,

    /// <summary>
    /// Торцевое биение
    /// </summary>
    EndRunout,

    /// <summary>
    /// Биение в заданном направлении
    /// </summary>
    DirectedRunout,

    /// <summary>
    /// Полное радиальное биение
    /// </summary>
    CircularTotalRunout,

    /// <summary>
    /// Полное торцевое биение
    /// </summary>
    EndTotalRunout,

    /// <summary>
    /// Профиля линии
    /// </summary>
    ProfileOfLine,

    /// <summary>
    /// Профиля поверхности
    /// </summary>
    ProfileOfSurface,
}
