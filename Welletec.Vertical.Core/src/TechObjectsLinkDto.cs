using System.Text.Json.Serialization;

namespace Welletec.Vertical.Core;

/// <summary>
/// Связь объекта ТД с другим объектом.
/// </summary>
public class TechObjectsLinkDto
{
    /// <summary>
    /// Идентификатор связи.
    /// </summary>
    [JsonPropertyName("id")]
    public int Id { get; set; }

    /// <summary>
    /// Идентификатор первого объекта связи.
    /// </summary>
    [JsonPropertyName("objectId1")]
    public int ObjectId1 { get; set; }

    /// <summary>
    /// Идентификатор второго объекта связи.
    /// </summary>
    [JsonPropertyName("objectId2")]
    public int ObjectId2 { get; set; }

    /// <summary>
    /// Идентификатор иерархической связи типов.
    /// </summary>
    [JsonPropertyName("objectsTypesLinkId")]
    public int ObjectsTypesLinkId { get; set; }

    /// <summary>
    /// Признак того, что связи определяет принадлежность объекта другому, в структуре которого он не содержится.
    /// </summary>
    [JsonPropertyName("isExternal")]
    public bool IsExternal { get; set; }

    /// <summary>
    /// Позиция в связанной номенклатуре.
    /// </summary>
    [JsonPropertyName("entry")]
    public TechObjectsLinkEntryDto? Entry { get; set; }
}
