using System.Text.Json.Serialization;

namespace Welletec.Vertical.Web;

/// <summary>
/// Настройка набора вариантов объектов.
/// </summary>
public class ObjectsConfigurationDto
{
    /// <summary>
    /// Использовать текущую конфигурацию групп изменяемых вариантов
    /// </summary>
    [JsonPropertyName("isUseCurrentConfig")]
    public bool IsUseCurrentConfig { get; set; }
}
