using System.Text.Json.Serialization;

namespace Welletec.Vertical.Core;

/// <summary>
/// Параметры формирования пакета технической документации.
/// </summary>
public class TechDocumentsPackageParametersDto
{
    /// <summary>
    /// Необходимо формирование пакета.
    /// </summary>
    [JsonPropertyName("generatePackage")]
    [JsonRequired] public bool GeneratePackage { get; set; }

    /// <summary>
    /// Объединить комплекты эксплуатационных документов разных маршрутов.
    /// </summary>
    [JsonPropertyName("combineOperationalDocuments")]
    [JsonRequired] public bool CombineOperationalDocuments { get; set; }

    /// <summary>
    /// Использовать сквозную нумерацию.
    /// </summary>
    [JsonPropertyName("useEndToEndNumbering")]
    [JsonRequired] public bool UseEndToEndNumbering { get; set; }

    /// <summary>
    /// Начало нумерации.
    /// </summary>
    [JsonPropertyName("endToEndNumberingStart")]
    [JsonRequired] public int EndToEndNumberingStart { get; set; }

    /// <summary>
    /// Заполнить блоки сведений об изменениях по справочно.
    /// </summary>
    [JsonPropertyName("fillChangesBlocks")]
    [JsonRequired] public bool FillChangesBlocks { get; set; }

    /// <summary>
    /// Включить в пакет общий документ с нумерацией всего пакета.
    /// </summary>
    [JsonPropertyName("createEndToEndDocument")]
    [JsonRequired] public bool CreateEndToEndDocument { get; set; }

    /// <summary>
    /// Оставвить возможность перенумеровать сквозной документ.
    /// </summary>
    [JsonPropertyName("renumberEndToEndDocument")]
    [JsonRequired] public bool RenumberEndToEndDocument { get; set; }

    /// <summary>
    /// Включить в пакет документы с содержанием базовых операций изделия, которые не отображаются в комплектах.
    /// </summary>
    [JsonPropertyName("includeBaseOperationsContent")]
    public bool IncludeBaseOperationsContent { get; set; }

    /// <summary>
    /// Связи с шаблонами.
    /// </summary>
    [JsonPropertyName("templates")]
    public List<TechReportTemplateLinkDto> Templates { get; set; } = new List<TechReportTemplateLinkDto>();
}
