/*
 * Collects, for one package object of the TD set type, what its reports need: the required
 * statistics attribute, the optional parameters-content attribute, each report document linked to
 * the package with its template key and the family id of the technology linked to that report, and
 * the technology linked to the package itself. Instances come only from Load. Load runs the
 * private constructor to validate the type, then fills the properties through a series of
 * repository queries. The [TechConstant] fields name the model types, attributes and link types
 * those queries use.
 */
using Welletec.Vertical.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Welletec.Vertical.Web.Server
{
    internal class DocumentsPackage
    {
        readonly ITechDataRepository _Repository;
        
        [TechConstant]
        readonly string _REPORTS_TD_SET_TYPE = "Комплект ТД";
        [TechConstant]
        readonly string _REPORTS_ESSENTIALS_ATTR = "Статистика комплекта ТД";
        [TechConstant]
        readonly string _REPORTS_PARAMETERS_CONTENT_ATTR = "Состав параметров";
        [TechConstant]
        readonly string _REPORTS_TEMPLATES_SET_ITEMS_LINK_TYPE = "Состоит из ...";
        [TechConstant]
        readonly string _REPORTS_REPORT_TYPE = "Документ комплекта ТД";
        [TechConstant]
        readonly string _REPORTS_DOCUMENTS_LINK_TYPE = "Документы";
        [TechConstant]
        readonly string _REPORTS_TEMPLATE_KEY_ATTR = "Ключ шаблона ТД";
        [TechConstant]
        readonly string _COMMON_TECHNOLOGY_TYPE = "Технология";

        /// <summary>
        /// Private so that a half-built instance never escapes: Load must still fill the
        /// attributes, reports and technology.
        /// </summary>
        private DocumentsPackage(ITechObject package)
        {
            PackageObject = package ?? throw new ArgumentNullException(nameof(package));
            _Repository = PackageObject.Repository;
            package.Repository.Model.Constants.FillConstantFieldsValues(this);

            if (!package.IsInstanceOf(_REPORTS_TD_SET_TYPE))
                throw new InvalidOperationException(string.Format(Resources.UnsupportedObjectType, package.Type.Name));

            // Starts as an empty list, so PreviousReports is never null even when the package has
            // no reports.
            PreviousReports = new (int mainDocId, string templateKey, ITechObjectsLink reportObjectLink)[0].ToList();
        }

        /// <summary>
        /// Атрибут, содержащий статистика о комплекта ТД.
        /// </summary>
        public ITechObjectAttribute EssentialsAttribute { get; private set; }
        /// <summary>
        /// Объект комплекта ТД.
        /// </summary>
        public ITechObject PackageObject { get; }
        /// <summary>
        /// Все предыдущие версии сформированных отчетов.
        /// </summary>
        public List<(int mainDocId, string templateKey, ITechObjectsLink reportObjectLink)> PreviousReports { get; private set; }
        /// <summary>
        /// Требуемый атрибут конфигурации комплекта.
        /// </summary>
        public ITechObjectAttribute ConfigAttribute { get; private set; }
        /// <summary>
        /// Объект технологии.
        /// </summary>
        public ITechObject Technology { get; private set; }

        /// <summary>
        /// Загружает документы комплекта.
        /// </summary>
        /// <param name="package">Объект комплекта.</param>
        /// <param name="cancellationToken">Токен прерывания.</param>
        /// <returns>Соответствующий объект <see cref="DocumentsPackage"/>.</returns>
        /// <exception cref="ArgumentNullException" />
        public static async Task<DocumentsPackage> Load(ITechObject package, CancellationToken cancellationToken)
        {
            if (package == null)
                throw new ArgumentNullException(nameof(package));

            DocumentsPackage result = new(package);

            // The statistics attribute is mandatory, and its absence aborts loading. The
            // parameters-content attribute on the next line is optional and may stay null.
            result.EssentialsAttribute = await package.Attributes.GetByName(result._REPORTS_ESSENTIALS_ATTR, cancellationToken)
                ?? throw new InvalidOperationException(string.Format(Resources.Object_Attribute_NotFound, result._REPORTS_ESSENTIALS_ATTR, package.Name));
            result.ConfigAttribute = await package.Attributes.GetByName(result._REPORTS_PARAMETERS_CONTENT_ATTR, cancellationToken);
            // Materialized once, because reports is enumerated several times below: for template
            // keys, for the link query and for the final projection.
            var reports = (await package.Links.Find(result._REPORTS_DOCUMENTS_LINK_TYPE, TechObjectsTypesLinkDirection.ToSide,
                result._REPORTS_REPORT_TYPE, cancellationToken)).ToList();

            var templateKeys = await result.GetTemplateKeys(reports.Select(link => link.Object2).ToList(), cancellationToken);

            // Skips the repository call when there are no reports. Otherwise it fetches every
            // documents link of the report objects in both directions and keeps only those whose
            // first object is a technology, that is, the technology each report belongs to.
            var mainObjectsLinks = reports.Count <= 0
                ? new List<ITechObjectsLink>()
                : (await result._Repository.ObjectsLinks.Find(reports.Select(r => r.Object2).ToList(), result._REPORTS_DOCUMENTS_LINK_TYPE,
                TechObjectsTypesLinkDirection.Both, cancellationToken))
                .Where(link => link.Object1.IsInstanceOf(result._COMMON_TECHNOLOGY_TYPE))
                .ToList();

            // The linked technologies are reloaded by id so that their FamilyId can be read in
            // MainDocumentIdByReport.
            var mainObjects = mainObjectsLinks.Count <= 0
                ? new List<ITechObject>()
                : await result._Repository.Objects.GetByIds(mainObjectsLinks.Select(link => link.Object1.Id).ToList(), cancellationToken);

            // Each report link becomes a tuple of main document family id, template key and the
            // link itself. Example: report 42 is linked to technology 7, and loaded object 7 has
            // FamilyId 5, so the tuple is (5, key of 42, link). A missing link or missing object
            // gives 0, and a missing key gives an empty string.
            result.PreviousReports = reports.Select(link =>
                {
                    string ReportObjectTemplateKey(ITechObject report)
                    {
                        if (!templateKeys.ContainsKey(report.Id))
                            return string.Empty;

                        return templateKeys[report.Id];
                    }

                    int MainDocumentIdByReport(ITechObject reportObject)
                    {
                        if (reportObject == null)
                            return 0;

                        var link = mainObjectsLinks.FirstOrDefault(a => a.Object2.Id == reportObject.Id);

                        if (link != null)
                        {
                            var mainDocObj = mainObjects.FirstOrDefault(obj => obj.Id == link.Object1.Id);
                            return mainDocObj?.FamilyId ?? 0;
                        }

                        return 0;
                    }

                    return (MainDocumentIdByReport(link.Object2), ReportObjectTemplateKey(link.Object2), link);
                }).ToList();

            // Looks up the technology linked to the package itself. Only the first link is used,
            // and its object is reloaded by id. Technology stays null when there is no such link.
            var technoLinks = await package.Links.Find(result._REPORTS_DOCUMENTS_LINK_TYPE, TechObjectsTypesLinkDirection.Both,
                result._COMMON_TECHNOLOGY_TYPE, cancellationToken);
            var technoObject = technoLinks?.FirstOrDefault()?.Object1;
            if (technoObject != null)
                result.Technology = await package.Repository.Objects.GetById(technoObject.Id, cancellationToken);

            return result;
        }

        /// <summary>
        /// Получает для предоставленных объектов типа "Документ комплекта ТД" значения их атрибутов типа "Ключ шаблона ТД".
        /// </summary>
        /// <param name="reports">Набор объектов.</param>
        /// <param name="cancellationToken">Токен прерывания</param>
        /// <returns>Словарь, где ключ - идентификатор объекта "Документ комплекта ТД", а значение - значение его атрибута типа "Ключ шаблона ТД".</returns>
        private async Task<Dictionary<int, string>> GetTemplateKeys(IReadOnlyList<ITechObject> reports, CancellationToken cancellationToken)
        {
            // An unknown attribute type fails the whole load with NotFoundException, even if no
            // report has a key.
            var attrType = _Repository.Model.AttributesTypes.GetByName(_REPORTS_TEMPLATE_KEY_ATTR)
                ?? throw new NotFoundException(string.Format(Resources.AttributeType_NotFound, _REPORTS_TEMPLATE_KEY_ATTR));

            var reportsAttributeValues = await _Repository.BatchOperations.GetObjectsAttributesValues(reports, attrType, cancellationToken);

            // Non-string attribute values map to an empty string. If the same object id appeared
            // twice, ToDictionary would throw.
            return reportsAttributeValues.Select(attr => new KeyValuePair<int, string>(attr.Object.Id, attr.Value is ComplexValues.StringValue strValue
                ? strValue.Value : string.Empty)).ToDictionary();
        }


    }
}
