using System.Text.Json.Serialization;

using Welletec.Vertical.ReferenceData.Enums;

namespace Welletec.Vertical.ReferenceData.DataTransferObjects;

/// <summary>
/// Предоставляет свойства объекта DTO "Маска допустимого отклонения"
/// </summary>
public class ThreadToleranceMaskDto
{
    /// <summary>
    /// Тип резьбы
    /// </summary>
    [JsonPropertyName("type")]
    public ThreadType Type { get; set; }

    /// <summary>
    /// Значение вида резьбы (Наружная, Внутренняя)
    /// </summary>
    [JsonPropertyName("kind")]
    public ThreadKind Kind { get; set; }

    /// <summary>
    /// Минимальный диаметр
    /// </summary>
    [JsonPropertyName("mindiameter")]
    public double? DiameterMin { get; set; }

    /// <summary>
    /// Максимальный диаметр
    /// </summary>
    [JsonPropertyName("maxdiameter")]
    public double? DiameterMax { get; set; }

    /// <summary>
    /// Первая основная степень точности диаметра резьбы
    /// </summary>
    [JsonPropertyName("firstdegree")]
    public string FirstDegree { get; set; } = string.Empty;

    /// <summary>
    /// Вторая основная степень точности диаметра резьбы
    /// </summary>
    [JsonPropertyName("seconddegree")]
    public string SecondDegree { get; set; } = string.Empty;

    /// <summary>
    /// Значение первого отклонения (верхнее)
    /// </summary>
    [JsonPropertyName("firstdeviation")]
    public string FirstDeviation { get; set; } = string.Empty;

    /// <summary>
    /// Значение второго отклонения (нижнее)
    /// </summary>
    [JsonPropertyName("seconddeviation")]
    public string SecondDeviation { get; set; } = string.Empty;
}
