using System.Text.Json.Serialization;

namespace Welletec.Vertical.Core;
/// <summary>
/// Информация о способе получения исторического значения атрибута объекта ТД.
/// </summary>
public class ChangeLinkAttributeDataDto
{
    /// <summary>
    /// Идентификатор типа атрибута.
    /// </summary>
    [JsonPropertyName("attrTypeId")]
    public int AttributeTypeId { get; set; }

    /// <summary>
    /// Идентификатор связи иерархической структуры объектов ТД.
    /// </summary>
    [JsonPropertyName("linkId")]
    public int LinkId { get; set; }
}
