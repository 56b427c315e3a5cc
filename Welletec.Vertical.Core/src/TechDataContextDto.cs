using System.Text.Json.Serialization;

namespace Welletec.Vertical.Core;

/// <summary>
/// Контекст данных для работы с ТД.
/// </summary>
public class TechDataContextDto
{
    /// <summary>
    /// Идентикатор объекта, который будет являться корнем договорной версии (<see cref="TechRevisionDataContext.CheckoutId"/>),
    /// если при работе в динамическом режиме простых объектов будет получена его договорная версия.
    /// </summary>
    [JsonPropertyName("checkoutId")]
    public int CheckoutId { get; set; }

    /// <summary>
    /// Идентификатор объекта.
    /// </summary>
    [JsonPropertyName("objectId")]
    public int ObjectId { get; set; }

    /// <summary>
    /// Идентификатор его типа.
    /// </summary>
    [JsonPropertyName("typeId")]
    public int TypeId { get; set; }

    /// <summary>
    /// Информация о динамическом режиме работы с данными.
    /// </summary>
    [JsonPropertyName("dynamicMode")]
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public TechDataDynamicModeSettingsDto? DynamicMode { get; set; }
}
