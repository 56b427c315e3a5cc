/*
 * Takes the results that a report-building session cached in the session repository and writes
 * them into a documents package object. WriteResults is the only entry point and runs a fixed
 * sequence: it deserializes the build parameters, checks the model and access rights, stores the
 * parameters, sets the package statistics attribute, and then writes the report documents. Report
 * documents are objects of the report type, linked to the package and to the technology by the
 * documents link type. After the write, every previous report link that was not reused is removed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

using Welletec.ComplexValues;
using Welletec.Vertical;
using Welletec.Vertical.Core;
using Welletec.Vertical.Web.Server.Data;

namespace Welletec.Vertical.Web.Server;

/// <summary>
/// Запись результатов построения в репозиторий
/// </summary>
internal class ReportBuilderResultsWriter
{
	/// <summary>
	/// The session id is stored as given, while the session repository and the target package must
	/// not be null. Every object, link and type lookup then goes through the repository of the
	/// package object.
	/// </summary>
	public ReportBuilderResultsWriter(Guid sessionId, TechReportBuilderSessionRepository sessionRepository, DocumentsPackage target)
	{
		_SessionId = sessionId;
		_ReportBuilderSessionRepository = sessionRepository ?? throw new ArgumentNullException(nameof(sessionRepository));
		_Target = target ?? throw new ArgumentNullException(nameof(target));
		_Repository = _Target.PackageObject.Repository;
		_Repository.Model.Constants.FillConstantFieldsValues(this);
	}

	/// <summary>
	/// Запись результатов в репозиторий
	/// </summary>
	/// <param name="fileFormats">форматы файлов для записи отчетов</param>
	/// <param name="cancellationToken">прерыватель</param>
	public async Task WriteResults(ReportSavingFileFormats fileFormats, CancellationToken cancellationToken)
	{
		// The parameters come from the JSON file that the build session stored. If that file
		// deserializes to null, WriteParameters throws, because GeneratePackage is then not true.
		var parameters = await JsonSerializer.DeserializeAsync<TechDocumentsPackageParametersDto>(_ReportBuilderSessionRepository.OpenSessionFile(_SessionId, "build_parameters.dat"), JsonSerializerOptions.Default, cancellationToken);
		_PackageParameters = parameters;

		_FileFormats = fileFormats;
		// This check must come before any write, because it sets _ReportType and
		// _DocumentsLinkType. CreateReportDocument and the link lookups depend on those two
		// fields.
		CheckCanWrite();

		// Parameters are written first, so a build that is not a package throws here before the
		// essentials or any report is touched.
		await WriteParameters(cancellationToken);
		await WriteEssentials(cancellationToken);
		await WriteReports(cancellationToken);
	}

	/// <summary>
	/// Fails before anything is changed. It throws NotFoundException when a type or link type named
	/// by a constant is missing from the model. It throws InvalidOperationException when the
	/// package or the technology is read-only, or when the essentials or config attribute is
	/// missing or read-only.
	/// </summary>
	private void CheckCanWrite()
	{
		ITechObjectType FindObjectType(string typeName) => _Repository.Model.ObjectsTypes.GetByName(typeName) ?? throw new NotFoundException(string.Format(Resources.NotFoundTypeInModel, typeName));
		ITechLinkType FindLinkType(string linkName) => _Repository.Model.LinksTypes.GetByName(linkName) ?? throw new NotFoundException(string.Format(Resources.NotFoundLinkTypeInModel, linkName));

		_ReportType = FindObjectType(_REPORTS_REPORT_TYPE);
		_DocumentsLinkType = FindLinkType(_REPORTS_DOCUMENTS_LINK_TYPE);

		if (_Target.PackageObject.IsReadOnly)
			throw new InvalidOperationException(string.Format(Resources.Object_IsReadonly, _Target.PackageObject.Name));

		if (_Target.EssentialsAttribute == null)
			throw new InvalidOperationException(string.Format(Resources.Object_Attribute_NotFound, _REPORTS_ESSENTIALS_ATTR, _Target.PackageObject.Name));
		if (_Target.EssentialsAttribute.IsReadOnly)
			throw new InvalidOperationException(string.Format(Resources.Attribute_IsReadonly, _Target.EssentialsAttribute.ObjectTypeAttribute.AttributeType.Name));
		if (_Target.ConfigAttribute == null)
			throw new InvalidOperationException(string.Format(Resources.Object_Attribute_NotFound, _REPORTS_PARAMETERS_CONTENT_ATTR, _Target.PackageObject.Name));
		if (_Target.ConfigAttribute.IsReadOnly)
			throw new InvalidOperationException(string.Format(Resources.Attribute_IsReadonly, _Target.ConfigAttribute.ObjectTypeAttribute.AttributeType.Name));
		if (_Target.Technology == null)
			throw new InvalidOperationException(Resources.TechnologyToDocumentsPackageLinkExpected);
		if (_Target.Technology.IsReadOnly)
			throw new InvalidOperationException(string.Format(Resources.Object_IsReadonly, _Target.Technology.Name));
	}

	/// <summary>
	/// Deletes every file of the document and allows at most Globals.BatchSize deletes at once.
	/// With a batch size of 4 and 10 files, the fifth pass of the loop waits until one of the first
	/// four deletes releases the semaphore.
	/// </summary>
	private async Task ClearFiles(ITechObject doc, CancellationToken cancellationToken)
	{
		if (doc == null)
			throw new ArgumentNullException(nameof(doc));

		var files = await doc.Files.GetAll(cancellationToken);

		var tasks = new List<Task>();
		var semaphore = new SemaphoreSlim(Globals.BatchSize, Globals.BatchSize);

		foreach (var file in files)
		{
			await semaphore.WaitAsync();
			tasks.Add(Task.Run(async () =>
			{
				try
				{
					await doc.Files.DeleteByName(file.Name, cancellationToken);
				}
				finally
				{
					// The release sits in finally, so a failed delete still frees its slot.
					// Task.WhenAll then rethrows the failure.
					semaphore.Release();
				}
			}));
		}

		await Task.WhenAll(tasks);
	}

	/// <summary>
	/// Creates a report object named "&lt;package&gt; - &lt;report&gt;" and returns its link from
	/// the package. For package "P1" and report "Main", the name is "P1 - Main", or "P1 - Main -
	/// &lt;new guid&gt;" if that name already exists for the type.
	/// </summary>
	private async Task<ITechObjectsLink> CreateReportDocument(string reportName, string templateKey, ITechObject mainObject, CancellationToken cancellationToken)
	{
		if (!_Repository.Objects.CanCreate(_ReportType))
			throw new InvalidOperationException(string.Format(Resources.NoAccessToCreateObjectOfTypeInDefaultState, _ReportType));

		var documentName = _Target.PackageObject.Name + " - " + reportName;
		if (await _Repository.Objects.Exists(_ReportType, documentName, cancellationToken))
			documentName = documentName + " - " + Guid.NewGuid().ToString();

		var report = await _Repository.Objects.Create(_ReportType, documentName, cancellationToken);
		var reportLink = await _Target.PackageObject.Links.Create(report, _DocumentsLinkType, cancellationToken);

		// A null mainObject leaves the report linked only to the package.
		if (mainObject != null)
			await mainObject.Links.Create(report, _DocumentsLinkType, cancellationToken);

		// The template key is written only when the attribute exists and holds a StringValue. If
		// the attribute is read-only, an exception is thrown after the object and its links have
		// already been created.
		if (!string.IsNullOrEmpty(templateKey))
		{
			var templateKeyAttribute = await report.Attributes.GetByName(_REPORTS_TEMPLATE_KEY_ATTR, cancellationToken);
			if (templateKeyAttribute is { IsReadOnly: true })
				throw new InvalidOperationException(string.Format(Resources.CantChangeAttributeType, _REPORTS_TEMPLATE_KEY_ATTR));
			if (templateKeyAttribute?.Value is StringValue)
				await templateKeyAttribute.SetValue(new StringValue { Value = templateKey }, cancellationToken);
		}

		return reportLink;
	}

	private async Task<ITechObjectsLink> FindPreviousComplect()
	{
		// A previous package document is one in the technology's family with no template key.
		// On no match FirstOrDefault gives the default tuple, whose link is null, so the caller
		// creates a new document.
		return _Target.PreviousReports.FirstOrDefault(link => link.mainDocId == _Target.Technology?.FamilyId && string.IsNullOrEmpty(link.templateKey)).reportObjectLink;
	}

	/// <summary>
	/// For each stale link, it deletes the link from the package and the technology's documents
	/// link to the same report. The report object itself is deleted only when no other reverse
	/// documents link to it remains.
	/// </summary>
	private async Task RemoveIrrelevantReports(IReadOnlyList<ITechObjectsLink> links, CancellationToken cancellationToken)
	{
		if (links == null || links.Count <= 0)
			return;

		// The technology's report links are read once, before any deletion, and each report is
		// matched against this snapshot by id.
		var technologyDocuments = await _Target.Technology.Links.Find(_REPORTS_DOCUMENTS_LINK_TYPE, TechObjectsTypesLinkDirection.Default, _REPORTS_REPORT_TYPE, cancellationToken);
		foreach (var link in links)
		{
			var technology = link.Object1;
			var report = link.Object2;
			await _Repository.ObjectsLinks.DeleteById(link.Id, cancellationToken);
			var reportDocumentsLink = await report.Links.Find(_REPORTS_DOCUMENTS_LINK_TYPE, TechObjectsTypesLinkDirection.Reverse, cancellationToken);
			var complectDocumentsLink = technologyDocuments.FirstOrDefault(link => link.Object2.Id == report.Id);
			if (complectDocumentsLink != null)
				await _Repository.ObjectsLinks.DeleteById(complectDocumentsLink.Id, cancellationToken);
			// The check runs after both links are deleted, so a report that is still attached
			// elsewhere is kept.
			if (!await report.Links.Any(_REPORTS_DOCUMENTS_LINK_TYPE, TechObjectsTypesLinkDirection.Reverse, cancellationToken))
				await _Repository.Objects.Delete(report.Id, true, cancellationToken);
		}
	}

	/// <summary>
	/// Replaces the files of the document with the session's "&lt;reportName&gt;.vrp" and
	/// "&lt;reportName&gt;.pdf". The stored names use the object's name instead, and each format is
	/// saved only if its flag is set in _FileFormats. The three writes run in parallel.
	/// </summary>
	private async Task SaveReportFile(ITechObject reportObject, string reportName, CancellationToken cancellationToken)
	{
		if (reportObject == null)
			throw new ArgumentNullException(nameof(reportObject));

		// очищаем документы
		await ClearFiles(reportObject, cancellationToken);

		// получаем данные из кэша
		var vrpContent = await _ReportBuilderSessionRepository.GetSessionFile(_SessionId, reportName + ".vrp", cancellationToken);
		var pdfContent = await _ReportBuilderSessionRepository.GetSessionFile(_SessionId, reportName + ".pdf", cancellationToken);

		// заполняем документ данными
		await Task.WhenAll([
				Task.Run(async () =>
				{
					if (_FileFormats.HasFlag(ReportSavingFileFormats.Vrp))
						await saveFile(reportObject.Name + ".vrp", vrpContent);
				}),
				Task.Run(async () =>
				{
					if (_FileFormats.HasFlag(ReportSavingFileFormats.Pdf))
						await saveFile(reportObject.Name + ".pdf", pdfContent);
				}),
				Task.Run(async () =>
				{
					if (pdfContent != null && pdfContent.Any()) // Сохранение в дополнительный просмотр независимо от параметра
						await reportObject.SecondaryViews.Save(reportName + ".pdf", pdfContent, cancellationToken);
				}),
			]);
		// A session file that is missing or empty produces no file. In that case the document is
		// left with no file of that format.
		async Task saveFile(string fileName, byte[] content)
		{
			if (content == null || !content.Any())
				return;

			var fileDto = new TechObjectFileDto
			{
				Name = fileName,
				CreationDate = DateTime.Now,
				ModificationDate = DateTime.Now,
				Path = reportObject.Name
			};
			await reportObject.Files.Add(fileDto, content, cancellationToken);
		}
	}

	/// <summary>
	/// If the session has no essentials file, the attribute keeps its old value.
	/// </summary>
	private async Task WriteEssentials(CancellationToken cancellationToken)
	{
		// читаем данные из кэша
		var essentialsFileContents = await _ReportBuilderSessionRepository.GetSessionFile(_SessionId, "complect_essentials.dat", cancellationToken);

		// записываем атрибут essential
		if (essentialsFileContents != null)
			await _Target.EssentialsAttribute.SetValue(new BinaryValue { Value = essentialsFileContents }, cancellationToken);
	}

	private async Task WriteParameters(CancellationToken cancellationToken)
	{
		// Null parameters count as a build that is not a package. Only package builds are
		// supported here.
		if (_PackageParameters?.GeneratePackage != true)
		{
			throw new NotImplementedException(Resources.UnComplectReportsSavingNotImplemented);
		}

		await _Repository.DocumentationManager.UpdateDocumentsPackageParameters(_Target.PackageObject, _PackageParameters, cancellationToken);
	}

	/// <summary>
	/// The report names are the session files whose extension is .vrp, compared case-insensitively,
	/// with the extension removed. For the files "A.vrp", "A.pdf" and "complect_essentials.dat"
	/// this gives ["A"].
	/// </summary>
	private async Task WriteReports(CancellationToken cancellationToken)
	{
		// читаем данные из кэша
		var reports = (await _ReportBuilderSessionRepository
			.GetSessionDataById(_SessionId, cancellationToken))
			.Where(fileName => Path.GetExtension(fileName).Equals(".vrp", StringComparison.CurrentCultureIgnoreCase))
			.Select(fileName => Path.GetFileNameWithoutExtension(fileName))
			.ToList();

		// Every previous link starts out as a candidate for removal. If there are no .vrp files,
		// or the build is not a package, all previous reports are removed.
		var previousLinks = _Target.PreviousReports.Select(r => r.reportObjectLink).ToList();

		// записываем отчеты
		if (reports.Count > 0)
		{
			// Only the first report name is used, because a package build yields one combined
			// report.
			var reportName = reports[0];

			if (_PackageParameters?.GeneratePackage ?? false)
			{
				// A new document is linked to the technology and gets no template key. This lets
				// FindPreviousComplect match it on the next save.
				var complectLink = await FindPreviousComplect() // иначе будет дублирование комплектов при сохранении
							?? await CreateReportDocument(reportName, null, _Target.Technology, cancellationToken);

				var complectObject = complectLink?.Object2;

				if (complectObject != null)
				{
					// This can throw after a new document has already been created and linked.
					if (complectObject.IsReadOnly)
						throw new InvalidOperationException(string.Format(Resources.HaveNotAccessLevelForObject, complectObject.DisplayName));

					// Сохраняем в документ файлы отчетов
					await SaveReportFile(complectObject, reportName, cancellationToken);
					// The link that is kept is taken off the removal list. A newly created link is
					// not in that list, so for it Remove changes nothing.
					previousLinks.Remove(complectLink);
				}
			}
		}

		await RemoveIrrelevantReports(previousLinks, cancellationToken);
	}

	private readonly TechReportBuilderSessionRepository _ReportBuilderSessionRepository;
	private readonly Guid _SessionId;
	private readonly ITechDataRepository _Repository;
	private readonly DocumentsPackage _Target;
	/// <summary>
	/// Set by WriteResults and read by WriteParameters and WriteReports.
	/// </summary>
	private TechDocumentsPackageParametersDto _PackageParameters;
	/// <summary>
	/// Both type fields stay null until CheckCanWrite has run.
	/// </summary>
	private ITechLinkType _DocumentsLinkType;
	private ITechObjectType _ReportType;
	/// <summary>
	/// Overwritten by WriteResults. The default only applies before that call.
	/// </summary>
	private ReportSavingFileFormats _FileFormats = ReportSavingFileFormats.All;

	/// <summary>
	/// These names are used to find the model's link type, attribute and object types by name.
	/// </summary>
	[TechConstant]
	private readonly string _REPORTS_DOCUMENTS_LINK_TYPE = "Документы";

	[TechConstant]
	private readonly string _REPORTS_ESSENTIALS_ATTR = "Статистика комплекта ТД";

	[TechConstant]
	private readonly string _REPORTS_PARAMETERS_CONTENT_ATTR = "Состав параметров";

	[TechConstant]
	private readonly string _REPORTS_REPORT_TYPE = "Документ комплекта ТД";

	[TechConstant]
	private readonly string _REPORTS_TD_SET_TYPE = "Комплект ТД";

	[TechConstant]
	private readonly string _REPORTS_TEMPLATE_KEY_ATTR = "Ключ шаблона ТД";

	[TechConstant]
	private readonly string _REPORTS_TEMPLATES_SET_ITEMS_LINK_TYPE = "Состоит из ...";
}
