namespace Welletec.Vertical.ReferenceData.Enums;

/// <summary>
/// Вид графы «Шаг резьбы»
/// </summary>
public enum ThreadPitchType
{
    /// <summary>
    /// Показывать только крупный шаг
    /// </summary>
    Large = 0b00,

    /// <summary>
    /// Показывать только мелкий шаг
    /// </summary>
    Small = 0b01,

    /// <summary>
    /// Все графы резьбы с мелким и крупным шагом
    /// </summary>
    None = -0b01,
}
