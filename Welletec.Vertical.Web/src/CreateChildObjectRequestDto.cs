using System.Text.Json.Serialization;

namespace Welletec.Vertical.Web;

/// <summary>
/// Модель запроса для создания дочернего объекта: тип и наименование объекта, тип связи с родителем
/// и фильтр перенумерации.
/// </summary>
public record CreateChildObjectRequestDto : CreateObjectRequestDto
{
    /// <summary>
    /// Id типа связи родителя с создаваемым объектом
    /// </summary>
    [JsonPropertyName("linkTypeId")]
    public int LinkTypeId { get; set; }

    /// <summary>
    /// Фильтр, по которому перенумеровываются дочерние объекты
    /// </summary>
    [JsonPropertyName("filter")]
    public string? Filter { get; set; }
}
