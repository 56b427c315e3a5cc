using System.Text.Json.Serialization;

namespace Welletec.Vertical.Core;
/// <summary>
/// Информация о способе получения исторического значения атрибута объекта ТД.
/// </summary>
/// <remarks>
/// Для получения исторических значений необходимо получить начальную и конечную точки.
/// Их можно определить с помощью методов <see cref="DataController.ChangeCheckOutData(ChangeCheckoutDataDto)"/> и
/// <see cref="DataController.GetChange(TechSerializable{ChangeActionDto})"/>.
/// </remarks>
public class ChangeObjectAttributeDataDto
{
    /// <summary>
    /// Идентификатор типа атрибута.
    /// </summary>
    [JsonPropertyName("attrTypeId")]
    public int AttributeTypeId { get; set; }

    /// <summary>
    /// Идентификатор объекта ТД.
    /// </summary>
    [JsonPropertyName("objId")]
    public int ObjectId { get; set; }
}
