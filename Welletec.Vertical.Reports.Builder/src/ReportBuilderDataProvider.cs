/*
 * Answers the base report builder's requests from a ReportBuilderContext. These are stored
 * essentials data from the documents package, a JSON configuration from the repository, generation
 * flags from the package parameters, template documents, and a data source built from the
 * configuration. Templates are located by key or name, merged recursively with the base reports
 * their pages name, then adjusted by the link's attributes and reshuffle flag.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Welletec.ComplexValues;
using Welletec.Reports;
using Welletec.Reports.Builder;
using Welletec.Reports.Environment;
using Welletec.Vertical.Core;

namespace Welletec.Vertical.Reports.Builder
{
    internal class ReportBuilderDataProvider : IReportBuilderDataProviderAsync
    {
        private readonly ReportBuilderContext _Context;

        /// <summary>
        /// Names the package attribute that stores essentials data; it stays empty unless the
        /// constants fill in the constructor assigns it.
        /// </summary>
        [TechConstant]
        private readonly string _REPORTS_ESSENTIALS_ATTR = String.Empty;
        
        public ReportBuilderDataProvider(ReportBuilderContext context)
        {
            _Context = context;
            // Hands this instance to the repository model's constants so the TechConstant-marked
            // field can be filled before any method reads it.
            context.Repository.Model.Constants.FillConstantFieldsValues(this);
        }

        public async Task<ExtensionsContext> GetExtensionsContext(Welletec.Reports.Logger logger, CancellationToken cancellationToken)
        {
            BinaryValue? attributeValue = null;
            var context = new ExtensionsContext();

            // Only an attribute whose value is a non-empty BinaryValue counts; a null package, a
            // missing attribute, another value type or an empty value all leave
            // PreviousEssentialsData unset.
            if (_Context.DocumentsPackage is not null &&
                await _Context.DocumentsPackage.Attributes.GetByName(_REPORTS_ESSENTIALS_ATTR, cancellationToken) is { Value: BinaryValue { IsEmpty: false } value })
            {
                attributeValue = value;
            }

            if (attributeValue is not null)
            {
                context.PreviousEssentialsData = attributeValue.Value;
            }

            return context;
        }

        public async Task<ReportBuilderConfiguration> GetConfiguration(Welletec.Reports.Logger logger, CancellationToken cancellationToken)
        {
            // Any exception from the fetch or from FromJson is swallowed and a default
            // configuration is returned instead, so callers never see a failure here.
            try
            {
                var json = (await _Context.Repository.DocumentationManager.GetReportBuilderConfiguration(cancellationToken) ??  String.Empty);
                return ReportBuilderConfiguration.FromJson(json);
            }
            catch
            {
                return new ReportBuilderConfiguration();
            }
        }

        public Task<ReportBuilderParameters> GetParameters(Welletec.Reports.Logger logger, CancellationToken cancellationToken)
        {
            var parameters = new ReportBuilderParameters();
            FillParameters(parameters);

            return Task.FromResult(parameters);
        }

        public async Task<List<Document>> GetTemplates(Welletec.Reports.Logger logger, CancellationToken cancellationToken)
        {
            var templates = new List<Document>();

            // Templates come out in link order; an unresolved link is skipped with a warning, but
            // a load error from GetMergedDocument still propagates.
            foreach (var templateLink in _Context.Parameters.Templates)
            {
                Document? template;
                
                var templateEntry = await GetEntry(templateLink, cancellationToken);
                if (templateEntry is null || (template = await GetMergedDocument(templateEntry, cancellationToken)) is null)
                {
                    logger.Warn($"Шаблон \"{templateLink.Name}\" на сервере не найден.");
                    continue;
                }

                // When the server name differs only that warning is logged; the key comparison
                // runs only when names agree, and a Guid.Empty link key skips it.
                if (template.Description.Name != templateEntry.Name)
                {
                    logger.Warn($"Имя шаблона на сервере \"{template.Description.Name}\" отличается от  указанного в ТП.");
                }
                else
                {
                    if (templateLink.Key != Guid.Empty && templateLink.Key != template.Id)
                    {
                        logger.Warn("Идентификатор шаблона на сервере был изменен. Рекомендуется заново добавить шаблон в комплект.");
                    }
                }

                // Link attribute values are parsed into the template's own attributes; names the
                // template does not define yield null and are skipped.
                foreach (var attribute in templateLink.Attributes)
                {
                    var entry = template.TemplateData.Attributes[attribute.Name];
                    entry?.ParseValue(attribute.Value);
                }

                // A reshuffle link marks the template relocatable through a Boolean attribute set
                // to true.
                if (templateLink.Reshuffle)
                {
                    template.Description.Attributes
                        .Add("IsRelocatable", AttributeValueType.Boolean)
                        .Value = true;
                }

                templates.Add(template);
            }

            return templates;
        }

        public async Task<DataSource?> GetDataSource(Welletec.Reports.Logger logger, CancellationToken cancellationToken)
        {
            var configuration = await GetConfiguration(logger, cancellationToken);

            return await DataSourceBuilder.Build(configuration, _Context, logger, cancellationToken);
        }

        private void FillParameters(ReportBuilderParameters parameters)
        {
            // Two names differ between the sides: CombineOperationalDocuments maps to
            // OperationalPagesNumeration and UseEndToEndNumbering to EndToEndNumbering.
            parameters.GeneratePackage = _Context.Parameters.GeneratePackage;
            parameters.OperationalPagesNumeration = _Context.Parameters.CombineOperationalDocuments;
            parameters.EndToEndNumbering = _Context.Parameters.UseEndToEndNumbering;
            parameters.EndToEndNumberingStart = _Context.Parameters.EndToEndNumberingStart;
            parameters.FillChangesBlocks = _Context.Parameters.FillChangesBlocks;
            parameters.CreateEndToEndDocument = _Context.Parameters.CreateEndToEndDocument;
            parameters.RenumberEndToEndDocument = _Context.Parameters.RenumberEndToEndDocument;
        }

        private async Task<ITechReportTemplatesRepositoryEntry?> GetEntry(ITechReportTemplateLink link, CancellationToken cancellationToken)
        {
            var repository = _Context.Repository.DocumentationManager.TemplatesRepository;
            var entry = await repository.GetByKey(link.Key, cancellationToken);
            // The name is tried only when no entry matches the key, so a link whose stored key no
            // longer exists on the server can still resolve by name.
            entry ??= await repository.GetByName(link.Name, cancellationToken);

            return entry;
        }

        /// <summary>
        /// Loads the template and, for each page naming a base report, recursively loads that
        /// report and copies its page at BaseReportPageIndex in front of the page's own elements; a
        /// missing, unloadable or too short base report leaves the page untouched.
        /// </summary>
        private async Task<Document?> GetMergedDocument(ITechReportTemplatesRepositoryEntry entry, CancellationToken cancellationToken)
        {
            var repository = _Context.Repository.DocumentationManager.TemplatesRepository;
            try
            {
                var bytes = await repository.GetDocument(entry.Id, cancellationToken);
                if (bytes is null) return null;

                using var stream = new MemoryStream(bytes);
                var config = new DocumentLoadConfig()
                {
                    Id = entry.Key,
                    Name = entry.Name
                };
                var document = Document.Load(stream, config);

                foreach (var page in document.Pages)
                {
                    if (page.TemplateData is null) continue;

                    var baseReportName = page.TemplateData.BaseReport;

                    if (String.IsNullOrEmpty(baseReportName)) continue;

                    var baseReportEntry = await repository.GetByName(baseReportName, cancellationToken);
                    if (baseReportEntry is null) continue;

                    var baseReportDocument = await GetMergedDocument(baseReportEntry, cancellationToken);
                    
                    // Example: with BaseReportPageIndex 2, a base report of two pages is skipped,
                    // since only indexes 0 and 1 exist.
                    if (baseReportDocument is null ||
                        baseReportDocument.Pages.Count <= page.TemplateData.BaseReportPageIndex)
                    {
                        continue;
                    }

                    var basePage = baseReportDocument.Pages[page.TemplateData.BaseReportPageIndex];
                    
                    for (var i = 0; i < basePage.Elements.Count; i++)
                    {
                        var sourceElement = basePage.Elements[i];
                        // Inserting at i keeps base elements in order ahead of the page's own:
                        // three base elements land at 0, 1 and 2, and existing elements shift
                        // after them.
                        var element = page.Elements.InsertCopy(i, sourceElement);

                        // Output models that list the source area's id are pointed at the copy's
                        // id instead, so they refer to the element placed on this page.
                        if (element is OutputArea && document.TemplateData is not null)
                        {
                            var outputAreaSets = document.TemplateData.OutputModels
                                .Select(item => item.OutputAreas)
                                .Where(item => item.Contains(sourceElement.Id));

                            foreach (var set in outputAreaSets)
                            {
                                set.Add(element.Id);
                                set.Remove(sourceElement.Id);
                            }
                        }
                    }
                }

                return document;
            }
            catch (Exception exception)
            {
                // Any failure, including one from a nested base report load, is wrapped with the
                // entry's name and key; the key is written in N format, 32 hex digits without
                // hyphens, and stands alone when the name is empty.
                var entryName = String.IsNullOrEmpty(entry.Name) ?
                    entry.Key.ToString("N") : $"{entry.Name} ({entry.Key:N})";

                throw new InvalidOperationException(String.Format(Resources.FailedToLoadReportTemplateDocument, entryName), exception);
            }
        }
    }
}
