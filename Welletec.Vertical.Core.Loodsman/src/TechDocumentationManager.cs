/*
 * Serves the documentation data of a repository: documents package parameters, the report builder
 * configuration and the report templates repository. Package parameters are kept as UTF-8 JSON
 * under a fixed Guid in the custom data of the package object. The builder configuration is kept
 * as UTF-8 text under another fixed Guid, in the custom data found by the report template type and
 * that Guid's braced string as key attribute. The template type is looked up by the name in
 * _REPORTS_TEMPLATE_TYPE each time it is needed.
 */
using System.Text;
using System.Text.Json;

namespace Welletec.Vertical.Core.Loodsman;

/// <summary>
/// Документация: шаблоны отчётов, параметры комплектов документов и конфигурация конструктора
/// отчётов. Параметры комплекта хранятся в пользовательских данных объекта-комплекта,
/// конфигурация конструктора — в пользовательских данных типа шаблона отчёта.
/// </summary>
internal class TechDocumentationManager : ITechDocumentationManager
{
    /// <summary>
    /// The custom data entries are found only by these exact values, so changing either leaves the
    /// stored data unreachable.
    /// </summary>
    private static readonly Guid DOCUMENTS_PACKAGE_PARAMETERS_CUSTOMDATA_ID = new("{5B1E3F2A-7C44-4D8E-9A61-2F0C8D3B7E14}");
    private static readonly Guid REPORT_BUILDER_CONFIGURATION_CUSTOMDATA_ID = new("{C3A9D6E1-4B7F-4E25-8D0A-6F1B2E9C5A37}");

    private readonly TechDataRepository _Repository;

    /// <summary>
    /// The field initializer runs before the constructor body, so this value is already set when
    /// the constructor fills the constant fields.
    /// </summary>
    [TechConstant]
    private readonly string _REPORTS_TEMPLATE_TYPE = "Шаблон ТД";

    public TechDocumentationManager(TechDataRepository repository)
    {
        _Repository = repository;
        _Repository.Model.Constants.FillConstantFieldsValues(this);
        TemplatesRepository = new Documentation.TechReportTemplatesRepository(repository);
    }

    public Documentation.TechReportTemplatesRepository TemplatesRepository { get; }

    /// <summary>
    /// Значения по умолчанию одинаковы для всех типов техпроцессов.
    /// </summary>
    public Task<ITechDocumentsPackageParameters> GetDefaultDocumentsPackageParameters(ITechObjectType technologyType, CancellationToken cancellationToken)
    {
        return Task.FromResult<ITechDocumentsPackageParameters>(new TechDocumentsPackageParameters(new TechDocumentsPackageParametersDto()));
    }

    /// <summary>
    /// Параметры хранятся как JSON в UTF-8; комплект без параметров или с нечитаемыми параметрами
    /// даёт InvalidOperationException.
    /// </summary>
    public async Task<ITechDocumentsPackageParameters> GetDocumentsPackageParameters(ITechObject documentsPackage, CancellationToken cancellationToken)
    {
        var customData = await _Repository.CustomDataManager.GetObjectVersionCustomDataDictionary(documentsPackage.Id, cancellationToken);
        // An absent entry and an empty byte array are both treated as missing parameters.
        if (!customData.TryGetValue(DOCUMENTS_PACKAGE_PARAMETERS_CUSTOMDATA_ID, out var data) || data.Length == 0)
        {
            throw new InvalidOperationException(Resources.DocumentsPackagePropertiesEmpty);
        }

        TechDocumentsPackageParametersDto? parameters;
        try
        {
            // Any failure here, such as malformed JSON, is rethrown as InvalidOperationException
            // with the original exception as inner.
            parameters = JsonSerializer.Deserialize<TechDocumentsPackageParametersDto>(data);
        }
        catch (Exception ex)
        {
            throw new InvalidOperationException(Resources.DocumentsPackagePropertiesReadFailed, ex);
        }

        // A stored JSON literal null deserializes to null and is reported in the same way as
        // missing parameters.
        return new TechDocumentsPackageParameters(parameters ?? throw new InvalidOperationException(Resources.DocumentsPackagePropertiesEmpty));
    }

    public async Task UpdateDocumentsPackageParameters(ITechObject documentsPackage, TechDocumentsPackageParametersDto parameters, CancellationToken cancellationToken)
    {
        // The parameters are stored as UTF-8 JSON, the form that GetDocumentsPackageParameters
        // reads back.
        await _Repository.CustomDataManager.SetObjectVersionCustomData(documentsPackage, DOCUMENTS_PACKAGE_PARAMETERS_CUSTOMDATA_ID, JsonSerializer.SerializeToUtf8Bytes(parameters), cancellationToken);
    }

    /// <summary>
    /// Пока конфигурация не сохранена, возвращается пустая строка.
    /// </summary>
    public async Task<string> GetReportBuilderConfiguration(CancellationToken cancellationToken)
    {
        // Format "B" gives the Guid in braces with hyphens. The getter and the setter must build
        // the same key string to reach the same record.
        var customData = await _Repository.CustomDataManager.GetCustomDataDictionary(GetTemplateType().ExternalId, REPORT_BUILDER_CONFIGURATION_CUSTOMDATA_ID.ToString("B"), cancellationToken);
        return customData.TryGetValue(REPORT_BUILDER_CONFIGURATION_CUSTOMDATA_ID, out var data) ? Encoding.UTF8.GetString(data) : string.Empty;
    }

    public async Task SetReportBuilderConfiguration(string config, CancellationToken cancellationToken)
    {
        // A null config is stored as an empty byte array, which reads back as an empty string.
        await _Repository.CustomDataManager.SetCustomData(GetTemplateType().ExternalId, REPORT_BUILDER_CONFIGURATION_CUSTOMDATA_ID.ToString("B"), REPORT_BUILDER_CONFIGURATION_CUSTOMDATA_ID,
            Encoding.UTF8.GetBytes(config ?? string.Empty), cancellationToken);
    }

    /// <summary>
    /// Конфигурация привязана к типу шаблона отчёта; без него в модели она не может быть найдена.
    /// </summary>
    private ITechObjectType GetTemplateType() =>
        _Repository.Model.ObjectsTypes.GetByName(_REPORTS_TEMPLATE_TYPE) ?? throw new Welletec.NotFoundException(Resources.ReportBuilderConfigObjectNotFound);

    /// <summary>
    /// The interface property returns the same instance that the constructor created.
    /// </summary>
    ITechReportTemplatesRepository ITechDocumentationManager.TemplatesRepository => TemplatesRepository;
}
