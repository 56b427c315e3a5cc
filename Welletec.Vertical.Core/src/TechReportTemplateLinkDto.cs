using System.Text.Json.Serialization;

namespace Welletec.Vertical.Core;

/// <summary>
/// Связь шаблона типового/группового ТД.
/// </summary>
public class TechReportTemplateLinkDto
{
    /// <summary>
    /// Наименование.
    /// </summary>
    [JsonPropertyName("name")]
    public string Name { get; set; } = string.Empty;

    /// <summary>
    /// Уникальный идентификатор (ключ) связи шаблона. Может использоваться для опознания связи в различных временных рамках.
    /// </summary>
    [JsonPropertyName("key")]
    public Guid Key { get; set; }

    /// <summary>
    /// Переработать шаблон.
    /// </summary>
    [JsonPropertyName("reshuffle")]
    public bool Reshuffle { get; set; }

    /// <summary>
    /// Переиздать шаблон.
    /// </summary>
    [JsonPropertyName("isReissued")]
    public bool IsReissued { get; set; }

    /// <summary>
    /// Параметры комплекта.
    /// </summary>
    [JsonPropertyName("attributes")]
    public List<TechReportTemplateAttributeValueDto> Attributes { get; set; } = new List<TechReportTemplateAttributeValueDto>();

    /// <summary>
    /// Исключенные операции.
    /// </summary>
    [JsonPropertyName("excludedOperations")]
    public List<int> ExcludedOperations { get; set; } = new List<int>();

    /// <summary>
    /// Переиздаваемые операции.
    /// </summary>
    [JsonPropertyName("reissuedOperations")]
    public List<int> ReissueOperations { get; set; } = new List<int>();
}
