using System.Text.Json.Serialization;

namespace Welletec.Vertical.Core;

/// <summary>
/// Информация для вовлечения объекта ТД и его дочерних объектов в комплект изменения.
/// </summary>
public class ChangeCheckoutDataDto
{
    /// <summary>
    /// Идентификатор корня комплекта изменения. Всегда одинаков для всех вовлекаемых объектов.
    /// </summary>
    [JsonPropertyName("rootId")]
    public int RootId { get; set; }
}
