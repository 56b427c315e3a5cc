// Stand-in for the maker's report engine (Welletec.Reports.Builder.ReportBuilder, its data provider
// interface, parameters and the engineering changes extension), which no registry serves. It is a
// plain builder, not the real engine: it makes one document per template (one when there is no
// template) that lists the template's text and parameters and the data source's object tree (names,
// classes and attribute values), in pages of fixed length, and combines them when a package is asked.
using System.Security.Cryptography;
using System.Text;
using Welletec.Reports.Environment;

namespace Welletec.Reports.Builder;

/// <summary>Gives the builder what one build needs.</summary>
public interface IReportBuilderDataProviderAsync
{
    Task<ExtensionsContext> GetExtensionsContext(Logger logger, CancellationToken cancellationToken);

    Task<ReportBuilderConfiguration> GetConfiguration(Logger logger, CancellationToken cancellationToken);

    Task<ReportBuilderParameters> GetParameters(Logger logger, CancellationToken cancellationToken);

    Task<List<Document>> GetTemplates(Logger logger, CancellationToken cancellationToken);

    Task<DataSource?> GetDataSource(Logger logger, CancellationToken cancellationToken);
}

/// <summary>Data of earlier builds that the extensions read.</summary>
public class ExtensionsContext
{
    /// <summary>Essentials of the package's previous build (ComplectEssentials.Save form).</summary>
    public byte[]? PreviousEssentialsData { get; set; }
}

public class ReportBuilderParameters
{
    /// <summary>Combine the reports into one package document (CombinedReport).</summary>
    public bool GeneratePackage { get; set; }

    public bool OperationalPagesNumeration { get; set; }

    /// <summary>Number the package's pages through from EndToEndNumberingStart (else from 1).</summary>
    public bool EndToEndNumbering { get; set; }

    public int EndToEndNumberingStart { get; set; }

    public bool FillChangesBlocks { get; set; }

    public bool CreateEndToEndDocument { get; set; }

    public bool RenumberEndToEndDocument { get; set; }
}

public class ReportBuilder
{
    private const int LinesPerPage = 50;
    private const int MaxLineLength = 90;

    public ReportBuilder() => Extensions = new ReportBuilderExtensions(this);

    public Logger Logger { get; } = new();

    public ReportBuilderParameters Parameters { get; private set; } = new();

    /// <summary>The documents built, one per template.</summary>
    public List<Document> Reports { get; } = [];

    /// <summary>All reports' pages in one document; set when Parameters.GeneratePackage.</summary>
    public Document? CombinedReport { get; private set; }

    public ReportBuilderExtensions Extensions { get; }

    public async Task StartBuildAsync(IReportBuilderDataProviderAsync dataProvider, CancellationToken cancellationToken)
    {
        Reports.Clear();
        CombinedReport = null;

        Extensions.TechEngineeringChangesExtension.Context = await dataProvider.GetExtensionsContext(Logger, cancellationToken);
        // The configuration only shapes the data source here, which the provider builds itself.
        await dataProvider.GetConfiguration(Logger, cancellationToken);
        Parameters = await dataProvider.GetParameters(Logger, cancellationToken);
        var templates = await dataProvider.GetTemplates(Logger, cancellationToken);
        var dataSource = await dataProvider.GetDataSource(Logger, cancellationToken);
        if (dataSource is null)
        {
            Logger.Error("Источник данных для построения отчётов не получен.");
            return;
        }

        var treeLines = ListTree(dataSource).ToList();
        IEnumerable<Document?> sources = templates.Count > 0 ? templates : new Document?[] { null };
        foreach (var template in sources)
        {
            cancellationToken.ThrowIfCancellationRequested();

            var report = CreateReport(template, treeLines);
            Reports.Add(report);
            Logger.Info($"Построен отчёт \"{report.Description.Name}\": страниц {report.Pages.Count}.");
        }

        if (Parameters.GeneratePackage)
        {
            var root = dataSource.ObjectsTree.Root;
            CombinedReport = new Document
            {
                Id = Guid.NewGuid(),
                Description = { Name = string.IsNullOrEmpty(root.Name) ? "Комплект документации" : root.Name },
                Pages = Reports.SelectMany(report => report.Pages).ToList(),
            };
            Logger.Info($"Построен комплект \"{CombinedReport.Description.Name}\": страниц {CombinedReport.Pages.Count}.");
        }
    }

    /// <summary>
    /// A document named and identified after its template (id empty without one), holding the
    /// template's description attributes, its text, its parameters with values and the tree lines.
    /// </summary>
    private static Document CreateReport(Document? template, List<(string Text, string? SourceId)> treeLines)
    {
        var report = new Document
        {
            Id = template?.Id ?? Guid.Empty,
            Description = { Name = template?.Description.Name ?? "Отчёт" },
        };

        var lines = new List<(string Text, string? SourceId)> { (report.Description.Name, null) };
        if (template is not null)
        {
            foreach (var attribute in template.Description.Attributes)
                report.Description.Attributes.Add(attribute);

            lines.AddRange(template.Pages
                .SelectMany(page => page.Elements)
                .SelectMany(element => Wrap(element.Text ?? string.Empty))
                .Select(text => (text, (string?)null)));
            lines.AddRange(template.TemplateData.Attributes
                .Where(attribute => attribute.Value is not null)
                .SelectMany(attribute => Wrap($"{attribute.Name}: {FormatValue(attribute.Value)}"))
                .Select(text => (text, (string?)null)));
        }
        lines.AddRange(treeLines);

        foreach (var chunk in lines.Chunk(LinesPerPage))
        {
            var page = new DocumentPage { MainObjectId = chunk.Select(line => line.SourceId).FirstOrDefault(id => !string.IsNullOrEmpty(id)) };
            foreach (var line in chunk)
                page.Elements.Add(new DocumentElement { Text = line.Text });
            report.Pages.Add(page);
        }

        return report;
    }

    /// <summary>
    /// Each object as "name (class)", then its attributes as "name: value", indented by depth; a file
    /// value shows as the extension of its external file.
    /// </summary>
    private static IEnumerable<(string Text, string? SourceId)> ListTree(DataSource dataSource)
    {
        foreach (var item in dataSource.ObjectsTree)
        {
            var indent = new string(' ', 2 * Depth(item));
            foreach (var text in Wrap($"{item.Name} ({item.Class})"))
                yield return (indent + text, item.SourceId);

            foreach (var attribute in item.Attributes)
                foreach (var text in Wrap($"{attribute.Name}: " + (attribute.Value is FileValue file
                    ? $"файл {Path.GetExtension(dataSource.ExternalFiles.GetValueOrDefault(file.LinkedFileId))}"
                    : attribute.Value)))
                    yield return (indent + "  " + text, item.SourceId);
        }
    }

    private static int Depth(ProcessableObject item) => item.Parent is null ? 0 : Depth(item.Parent) + 1;

    private static string? FormatValue(object? value) => value is byte[] bytes ? Convert.ToBase64String(bytes) : value?.ToString();

    /// <summary>Splits text into its lines, and lines longer than MaxLineLength into pieces.</summary>
    private static IEnumerable<string> Wrap(string text) =>
        text.Replace("\r", string.Empty).Split('\n')
            .SelectMany(line => line.Chunk(MaxLineLength).Select(piece => new string(piece)).DefaultIfEmpty(string.Empty));
}

public class ReportBuilderExtensions
{
    internal ReportBuilderExtensions(ReportBuilder builder) => TechEngineeringChangesExtension = new TechEngineeringChangesExtension(builder);

    public TechEngineeringChangesExtension TechEngineeringChangesExtension { get; }
}

/// <summary>Keeps track of the package's pages between builds.</summary>
public class TechEngineeringChangesExtension
{
    private readonly ReportBuilder _Builder;

    internal TechEngineeringChangesExtension(ReportBuilder builder) => _Builder = builder;

    internal ExtensionsContext? Context { get; set; }

    /// <summary>
    /// The pages of the built reports: numbered in their report and through the package, and marked
    /// New, Changed or Unchanged against the previous essentials (same changes list and page number),
    /// whose page ids are kept.
    /// </summary>
    public ComplectEssentials GatherEssentials()
    {
        var previous = Context?.PreviousEssentialsData is { Length: > 0 } data
            ? ComplectEssentials.Parse(new MemoryStream(data)).Pages
            : [];
        var parameters = _Builder.Parameters;
        var throughNumber = parameters.EndToEndNumbering ? parameters.EndToEndNumberingStart : 1;
        var essentials = new ComplectEssentials();

        foreach (var report in _Builder.Reports)
        {
            var changesListId = report.Id.ToString("N");
            var isOperational = report.Description.Attributes["IsOperational"]?.Value is true;

            for (var i = 0; i < report.Pages.Count; i++)
            {
                var page = report.Pages[i];
                var pageNumber = (i + 1).ToString();
                var hash = HashPage(page);
                var old = previous.FirstOrDefault(item => item.ChangesListId == changesListId && item.PageNumber == pageNumber);

                essentials.Pages.Add(new ComplectEssentialsPage
                {
                    Id = old?.Id ?? page.Id.ToString("N"),
                    ChangesListId = changesListId,
                    PageNumber = pageNumber,
                    PageThroughNumber = (throughNumber++).ToString(),
                    Status = old is null ? ComplectEssentialsPageStatus.New
                        : old.Hash == hash ? ComplectEssentialsPageStatus.Unchanged : ComplectEssentialsPageStatus.Changed,
                    IsOperational = isOperational,
                    MainObjectId = page.MainObjectId ?? string.Empty,
                    Hash = hash,
                });
            }
        }

        return essentials;
    }

    /// <summary>Hash of a page's text, for telling changed pages apart.</summary>
    private static string HashPage(DocumentPage page) =>
        Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(string.Join("\n", page.Elements.Select(element => element.Text)))));
}
