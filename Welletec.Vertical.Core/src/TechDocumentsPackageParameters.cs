/*
 * Wraps the transfer object of document package parameters in a read-only view and turns it back
 * into one. The package constructor copies its scalar flags and wraps each template link DTO, and
 * each link constructor in turn wraps each attribute DTO. Each level's ToDto reverses its own
 * mapping and builds fresh DTO lists, so a constructor call followed by ToDto reproduces every
 * value. The two operation-number lists are the exception: the same List instances pass between
 * DTO and wrapper in both directions.
 */
namespace Welletec.Vertical.Core;

/// <summary>
/// Параметры комплекта документов.
/// </summary>
public class TechDocumentsPackageParameters : ITechDocumentsPackageParameters
{
    public TechDocumentsPackageParameters(TechDocumentsPackageParametersDto data)
    {
        GeneratePackage = data.GeneratePackage;
        CombineOperationalDocuments = data.CombineOperationalDocuments;
        UseEndToEndNumbering = data.UseEndToEndNumbering;
        EndToEndNumberingStart = data.EndToEndNumberingStart;
        FillChangesBlocks = data.FillChangesBlocks;
        CreateEndToEndDocument = data.CreateEndToEndDocument;
        RenumberEndToEndDocument = data.RenumberEndToEndDocument;
        IncludeBaseOperationsContent = data.IncludeBaseOperationsContent;
        // ToList runs the projection once, so Templates holds a fixed set of wrappers instead of
        // re-wrapping the DTO's templates on every enumeration; a null Templates list makes Select
        // throw here.
        Templates = data.Templates.Select(item => new TechReportTemplateLink(item)).ToList();
    }

    public bool GeneratePackage { get; }

    public bool CombineOperationalDocuments { get; }

    public bool UseEndToEndNumbering { get; }

    public int EndToEndNumberingStart { get; }

    public bool FillChangesBlocks { get; }

    public bool CreateEndToEndDocument { get; }

    public bool RenumberEndToEndDocument { get; }

    public IEnumerable<ITechReportTemplateLink> Templates { get; }

    public bool IncludeBaseOperationsContent { get; }

    public TechDocumentsPackageParametersDto ToDto() => new()
    {
        GeneratePackage = GeneratePackage,
        CombineOperationalDocuments = CombineOperationalDocuments,
        UseEndToEndNumbering = UseEndToEndNumbering,
        EndToEndNumberingStart = EndToEndNumberingStart,
        FillChangesBlocks = FillChangesBlocks,
        CreateEndToEndDocument = CreateEndToEndDocument,
        RenumberEndToEndDocument = RenumberEndToEndDocument,
        IncludeBaseOperationsContent = IncludeBaseOperationsContent,
        Templates = Templates.Select(item => item.ToDto()).ToList(),
    };
}

/// <summary>
/// Ссылка комплекта документов на шаблон.
/// </summary>
internal class TechReportTemplateLink : ITechReportTemplateLink
{
    public TechReportTemplateLink(TechReportTemplateLinkDto data)
    {
        Key = data.Key;
        Name = data.Name;
        Reshuffle = data.Reshuffle;
        Attributes = data.Attributes.Select(item => new TechReportTemplateAttributeValue(item)).ToList();
        // Kept by reference: adding an operation number to the DTO's list after construction also
        // shows in ExcludedOperations, and in any DTO that ToDto produces later.
        ExcludedOperations = data.ExcludedOperations;
        IsReissued = data.IsReissued;
        // The names differ, ReissueOperations on the DTO and ReissuedOperations here; ToDto maps
        // them back the same way.
        ReissuedOperations = data.ReissueOperations;
    }

    public Guid Key { get; }

    public string Name { get; }

    public bool Reshuffle { get; }

    public IEnumerable<ITechReportTemplateAttributeValue> Attributes { get; }

    public List<int> ExcludedOperations { get; }

    public bool IsReissued { get; }

    public List<int> ReissuedOperations { get; }

    public TechReportTemplateLinkDto ToDto() => new()
    {
        Key = Key,
        Name = Name,
        Reshuffle = Reshuffle,
        Attributes = Attributes.Select(item => item.ToDto()).ToList(),
        ExcludedOperations = ExcludedOperations,
        IsReissued = IsReissued,
        ReissueOperations = ReissuedOperations,
    };
}

/// <summary>
/// Значение атрибута шаблона.
/// </summary>
internal class TechReportTemplateAttributeValue : ITechReportTemplateAttributeValue
{
    public TechReportTemplateAttributeValue(TechReportTemplateAttributeValueDto data)
    {
        Name = data.Name;
        Value = data.Value;
    }

    public string Name { get; }

    public string Value { get; }

    public TechReportTemplateAttributeValueDto ToDto() => new() { Name = Name, Value = Value };
}
