/*
 * Builds a report data source from technology objects by walking their forward links and turning
 * each linked object into a ProcessableObject node with its attributes, files and link data.
 * FillProcessableObjectChildren drives the walk per presentation model item, calling
 * CreateProcessableObject and FillProcessableObjectData for each new node and recording the link
 * that produced it in _ObjectsLinks. AddTemplatedData later reads those recorded links to mark
 * each node's template state, and AddTtpExcludedObjects reads those marks to add deleted
 * counterparts. AddChangings appends change and page nodes under the tree root. Every method that
 * creates nodes reads _DataSource.ObjectsTree, so _DataSource must be assigned first.
 */
using Welletec.ComplexValues;
using Welletec.Reports.Builder;
using Welletec.Vertical.Core;
using ComplexValue = Welletec.ComplexValues.ComplexValue;
using FileValue = Welletec.Reports.Builder.FileValue;
using ITechDataRepository = Welletec.Vertical.Core.ITechDataRepository;
using ReportBuilderConfiguration = Welletec.Reports.Environment.ReportBuilderConfiguration;
using System.Globalization;

namespace Welletec.Vertical.Reports.Builder;

internal partial class DataSourceBuilder
{
	/// <summary>
	/// Supplies ObjectOutputFormat, which FillProcessableObjectData reduces to a ComplexValue
	/// format string.
	/// </summary>
	private readonly ReportBuilderConfiguration _Configuration;
	/// <summary>
	/// Shared source of the repository, parameters, presentation model, documents package and
	/// temporary folder used by every builder step.
	/// </summary>
	private readonly ReportBuilderContext _Context;
	private readonly Welletec.Reports.Logger _Logger;
	/// <summary>
	/// Maps each node created by FillProcessableObjectChildren to the link it came from;
	/// AddTemplatedData indexes it directly, so a node missing from it makes that lookup throw.
	/// </summary>
	private readonly Dictionary<Welletec.Reports.Builder.ProcessableObject, ITechObjectsLink> _ObjectsLinks;

	/// <summary>
	/// Stays null after construction; AddChanging and CreateProcessableObject dereference it, so it
	/// has to be assigned before either runs.
	/// </summary>
	private Welletec.Reports.Builder.DataSource? _DataSource;

	/// <summary>
	/// Each [TechConstant] field starts empty, and the constructor passes this instance to the
	/// model's FillConstantFieldsValues, so their values are only usable after construction.
	/// </summary>
	[TechConstant]
	private readonly string _COMMON_CHANGE_TYPE = string.Empty;

	[TechConstant]
	private readonly string _COMMON_OBJECT_CHANGE_LINK_TYPE = string.Empty;

	[TechConstant]
	private readonly string _REPORTS_ESSENTIALS_ATTR = string.Empty;

	[TechConstant]
	private readonly string _REPORTS_ACTIVE_CHANGE_STATES = string.Empty;

	[TechConstant]
	private readonly string _COMMON_TECHNOLOGY_TYPE = string.Empty;

	[TechConstant]
	private readonly string _COMMON_WORKSHOP_TYPE = string.Empty;

	[TechConstant]
	private readonly string _COMMON_OPERATION_TYPE = string.Empty;

	[TechConstant]
	private readonly string _POSITION_CONTROL_LINK_ATTR = string.Empty;
	[TechConstant]
	private readonly string _TEMPLATE_OPER_LINK_TYPE = string.Empty;

	/// <summary>
	/// Private, so instances come only from the static Build, which runs one build per instance.
	/// </summary>
	private DataSourceBuilder(ReportBuilderConfiguration configuration, 
		ReportBuilderContext context,
		Welletec.Reports.Logger logger)
	{
		_Configuration = configuration;
		_Context = context;
		_Logger = logger;
		_ObjectsLinks = new Dictionary<Welletec.Reports.Builder.ProcessableObject, ITechObjectsLink>();
		_DataSource = null;
		// Runs last so the constant fields are handed over only after the other fields are set.
		context.Repository.Model.Constants.FillConstantFieldsValues(this);
	}
	/// <summary>
	/// Creates a fresh builder and delegates to the instance Build overload, starting from the
	/// context's main object.
	/// </summary>
	public static async Task<Welletec.Reports.Builder.DataSource> Build(
		ReportBuilderConfiguration configuration,
		ReportBuilderContext context,
		Welletec.Reports.Logger logger,
		CancellationToken cancellationToken)
	{
		var builder = new DataSourceBuilder(configuration, context, logger);
		return await builder.Build(context.MainObject, cancellationToken);
	}
	/// <summary>
	/// Uppercases, trims and strips every 'P', keeping only "S" or "S1"; for example "ps1" becomes
	/// "S1", while " p " or "X" become empty, and FillProcessableObjectData then prefixes "P" to
	/// give "PS1" or "P".
	/// </summary>
	static string EnsureComplexValueFormat(string format)
	{
		if (string.IsNullOrEmpty(format)) return string.Empty;

		var caseInsensitive = format.ToUpper().Trim().Replace("P", string.Empty);

		return caseInsensitive switch
		{
			"S" or "S1" => caseInsensitive,
			_ => string.Empty,
		};
	}
	/// <summary>
	/// Returns all descendants, with the direct children first and then each child's subtree in
	/// turn; for root children A and B, where A has A1, the result is [A, B, A1].
	/// </summary>
	private static List<ProcessableObject> GetAllChildren(ProcessableObject obj) =>
		obj.Children.Concat(obj.Children.SelectMany(GetAllChildren)).ToList();

	/// <summary>
	/// Has no default arm, so a value outside these six makes the switch expression throw.
	/// </summary>
	internal static TemplateObjectState MapState(TechObjectTemplatedStates state) =>
		state switch
		{
			TechObjectTemplatedStates.None => TemplateObjectState.Original,
			TechObjectTemplatedStates.Added => TemplateObjectState.Added,
			TechObjectTemplatedStates.Different => TemplateObjectState.Different,
			TechObjectTemplatedStates.Edited => TemplateObjectState.Edited,
			TechObjectTemplatedStates.DifferentAndUnchanged => TemplateObjectState.DifferentUnchanged,
			TechObjectTemplatedStates.Deleted => TemplateObjectState.Deleted,
		};

	/// <summary>
	/// Reads leading digits as an optional index, skips one character after them, and collects
	/// comma-separated ints up to ']'; for example "2[10, 20]" gives (2, [10, 20]) and "[5]" gives
	/// (null, [5]).
	/// </summary>
	internal static (int?, int[]) ParseFilter(string filter)
	{
		var indexText = string.Concat(filter.TakeWhile(char.IsDigit));
		int? index = !string.IsNullOrEmpty(indexText) ? int.Parse(indexText) : null;

		// Every piece between the commas must parse as an int, or int.Parse throws a
		// FormatException.
		var ids = string.Concat(filter.Skip(indexText.Length + 1).TakeWhile(c => c != ']'))
			.Replace(" ", string.Empty)
			.Split(',')
			.Select(int.Parse)
			.ToArray();

		return (index, ids);
	}

	/// <summary>
	/// Merges into the metadata rather than replacing it: each type name gets the names of all
	/// types derived from it, directly or further down, and each filter name gets the names of its
	/// types.
	/// </summary>
	private static void FillTreeMetadataClassesAndFilters(ITechModel model,
		Welletec.Reports.Builder.ProcessableObjectTreeMetadata metadata)
	{
		// Rescans every model type at each level, following BaseId links down the hierarchy; the
		// starting type itself is not added.
		void AddDerivedTypes(ITechObjectType type, HashSet<string> classNames)
		{
			foreach (var derivedType in model.ObjectsTypes.Where(item => item.BaseId == type.Id))
			{
				classNames.Add(derivedType.Name);
				AddDerivedTypes(derivedType, classNames);
			}
		}

		foreach (var type in model.ObjectsTypes)
		{
			var className = type.Name;
			if (!metadata.Classes.ContainsKey(className))
				metadata.Classes.Add(className, new HashSet<string>());

			AddDerivedTypes(type, metadata.Classes[className]);
		}

		foreach (var filter in model.Filters)
		{
			var filterName = filter.Name;
			if (!metadata.ClassesFilters.ContainsKey(filterName))
				metadata.ClassesFilters.Add(filterName, new HashSet<string>());

			var classNames = metadata.ClassesFilters[filterName];
			foreach (var cls in filter.ObjectsTypes.Select(cls => cls.Name))
				classNames.Add(cls);
		}
	}

	/// <summary>
	/// Walks the document tree recursively and, under each node whose template counterpart can be
	/// found, adds "&lt;class&gt;_excluded" children marked Deleted for counterpart children that
	/// have no match. It relies on the TechTemplateState and TechTemplateOriginalId attributes
	/// written by AddTemplatedData, so it has to run after that method.
	/// </summary>
	private static async Task AddTtpExcludedObjects(ProcessableObject etpObject, ProcessableObject ttpRootObject,
		CancellationToken cancellationToken)
	{
		if (etpObject.Parent == null)
			return;
		var tree = etpObject.Tree;

		// Cancellation ends the walk quietly without throwing, leaving any nodes not yet visited
		// without excluded children.
		if (cancellationToken.IsCancellationRequested)
			return;

		// A direct child of the root is compared with the template root. A deeper node is compared
		// only when it is marked Different and carries an original id, in which case the first
		// tree node found with that id is used.
		ProcessableObject? originalForParent()
		{
			if (etpObject.Parent == tree.Root)
				return ttpRootObject;

			if (etpObject.Attributes["TechTemplateState"]?.Value is not IntegerValue { Value: (int)TemplateObjectState.Different })
				return null;
			if (etpObject.Attributes["TechTemplateOriginalId"]?.Value is not StringValue originalObjId)
				return null;
			return tree.Find(originalObjId.Value).FirstOrDefault();
		}
		var originalParent = originalForParent();
		// Stops when there is no counterpart, when the counterpart is the node itself, or when the
		// counterpart has no children to compare.
		if (originalParent == null || etpObject == originalParent || !originalParent.Children.Any())
			return;
		// A child matches a counterpart child by its recorded original source id, falling back to
		// its own SourceId when that attribute is absent.
		var originalEtpIds = etpObject.Children.Select(item => item.Attributes["TechTemplateOriginalSourceId"]?.Value is StringValue { Value: var id } ? id : item.SourceId).ToList();

		if (cancellationToken.IsCancellationRequested)
			return;

		// ToList takes a snapshot, so appending excluded children to etpObject does not disturb
		// this loop.
		foreach (var originalObject in originalParent.Children.Where(item => !originalEtpIds.Contains(item.SourceId)).ToList())
		{
			if (cancellationToken.IsCancellationRequested)
				return;

			// Copies only the SourceId and name, so the new node has no other data from the
			// counterpart.
			var child = new ProcessableObject(originalObject.Class + "_excluded", tree)
			{ SourceId = originalObject.SourceId, Name = originalObject.Name };
			AddTemplateState(child, TemplateObjectState.Deleted);
			child.Attributes.Add(new("TechTemplateOriginalSourceId", new StringValue { Value = originalObject.SourceId }));
			child.Attributes.Add(new("TechTemplateOriginalId", new StringValue { Value = originalObject.Id.ToString() }));

			etpObject.Children.Add(child);
		}

		// Also descends into the excluded children just added.
		foreach (var child in etpObject.Children)
			await AddTtpExcludedObjects(child, ttpRootObject,
				cancellationToken);

	}
	private static void AddTemplateState(ProcessableObject processableObject,
		TemplateObjectState state)
	{
		processableObject.Attributes.Add(new("TechTemplateState", new IntegerValue { Value = (int)state }));
	}
	/// <summary>
	/// Packs the int into the first 4 bytes of an otherwise zero GUID and prints it as 32 hex
	/// digits without dashes, so a family id becomes a string SourceId; StringToIntId reverses it.
	/// </summary>
	private static string IntIdToString(int id)
	{
		var bytes = new byte[16];
		BitConverter.GetBytes(id).CopyTo(bytes, 0);
		return new Guid(bytes).ToString("N");
	}
	/// <summary>
	/// Reverses IntIdToString by reading the GUID's first four bytes as an int; for example
	/// "00000001000000000000000000000000" gives 1, and any text that is not a GUID gives 0.
	/// </summary>
	private static int StringToIntId(string id)
	{
		if (!Guid.TryParse(id, out var guid))
			guid = Guid.Empty;
		return BitConverter.ToInt32(guid.ToByteArray(), 0);
	}
	/// <summary>
	/// Returns the links in the given direction that match the filter, narrowed to the current
	/// configuration when that option is on, and then sorted by SortLinks using per-link position
	/// values. Each stage returns an empty array as soon as nothing is left.
	/// </summary>
	private async Task<IReadOnlyList<ITechObjectsLink>> GetLinks(ITechObject mainObject, string filter,
		TechObjectsTypesLinkDirection direction, CancellationToken cancellationToken)
	{
		var repository = _Context.Repository;

		var links = await mainObject.Links.GetAllByDirection(direction, cancellationToken);
		if (!links.Any())
			return Array.Empty<ITechObjectsLink>();
		var filteredLinks = repository.BatchOperations.FilterLinks(links, new[] { filter });
		if (!filteredLinks.Any())
			return Array.Empty<ITechObjectsLink>();

		// Keeps only the link from each filtered tuple and drops the second element.
		links = filteredLinks.Select(item => item.Item1).ToList();

		if (await _Context.Repository.ObjectsConfigurations.GetUseCurrentConfiguration(cancellationToken))
		{
			links = await _Context.Repository.BatchOperations.FilterLinksByCurrentConfiguration(links, cancellationToken);

			if (!links.Any())
				return Array.Empty<ITechObjectsLink>();
		}

        var positionControlLinkAttrType = repository.Model.AttributesTypes.GetByName(_POSITION_CONTROL_LINK_ATTR);
		var attributesByLinkId = new Dictionary<int, ITechObjectsLinkAttribute>();
		if (positionControlLinkAttrType != null)
		{
			// ToDictionary throws if two returned attribute values share a link id, so one value
			// per link is assumed.
			var attrs = await repository.BatchOperations.GetLinksAttributesValues(links, positionControlLinkAttrType, cancellationToken);
			attributesByLinkId = attrs.ToDictionary(attribute => attribute.Link.Id, attribute => attribute);
		}

		// A link whose position attribute is not an IntegerValue maps to null; links without an
		// attribute are left out of the map entirely.
		var resultIndexes = attributesByLinkId.Any()
			? links.Where(item => attributesByLinkId.ContainsKey(item.Id))
				.ToDictionary(item => item.Id, item => (attributesByLinkId[item.Id].Value as IntegerValue)?.Value)
			: new Dictionary<int, int?>();

		return repository.BatchOperations.SortLinks(links, filter, resultIndexes).ToList();
	}

	/// <summary>
	/// Adds a change node for the documents package, marked done when its change's state name is in
	/// the semicolon-separated active-state list. It then adds nodes for the change of each parent
	/// version other than the package itself, always marked done.
	/// </summary>
	private async Task AddChangings(CancellationToken cancellationToken)
	{
		if (_Context.DocumentsPackage == null)
			return;

		var implementedChangeToDocsPackLink = await getChangeLink(_Context.DocumentsPackage);

		if (implementedChangeToDocsPackLink == null)
			return;

		var activeStates = _REPORTS_ACTIVE_CHANGE_STATES.Split(';').Select(s => s.Trim()).ToList();

		await AddChanging(implementedChangeToDocsPackLink, activeStates.Contains(implementedChangeToDocsPackLink.Object2.State.Name), cancellationToken);

		var docPackageParentVersions = await _Context.DocumentsPackage.GetAllParentVersions(cancellationToken);
		var baselinesToAdd = docPackageParentVersions.Where(item => item.Id != _Context.DocumentsPackage.Id).ToList();

		foreach (var baseline in baselinesToAdd)
		{
			var changeLink = await getChangeLink(baseline);

			if (changeLink == null)
			{
				// Only the first parent version may lack a change without a warning; any later one
				// without a change is logged and skipped.
				if (baseline != baselinesToAdd[0])
				{
					_Logger.Warn(string.Format(Resources.DocumentsPackageNotContainsChanging, baseline.Name, baseline.Version));
					continue;
				}
				//Иначе - не делаем ничего
			}
			else
				await AddChanging(changeLink, true, cancellationToken);
		}

		async Task<ITechObjectsLink?> getChangeLink(ITechObject documentPackage) =>
			(await documentPackage.Links.Find(_COMMON_OBJECT_CHANGE_LINK_TYPE,
				TechObjectsTypesLinkDirection.Forward, _COMMON_CHANGE_TYPE, cancellationToken)).FirstOrDefault();
	}

	/// <summary>
	/// Object2 is the change and Object1 the documents package. The change node is added under the
	/// root even when the package has no essentials, in which case it gets no page child or page
	/// attributes.
	/// </summary>
	private async Task AddChanging(ITechObjectsLink docPackageToChangingLink, bool changingDone, CancellationToken cancellationToken)
	{
		var changingImitation = new Welletec.Reports.Builder.ProcessableObject("changing", _DataSource.ObjectsTree);
		await FillProcessableObjectData(changingImitation, docPackageToChangingLink.Object2, docPackageToChangingLink, cancellationToken);
		// Overrides the display name that FillProcessableObjectData produced, so the change node
		// always shows its plain object name.
		changingImitation.Name = docPackageToChangingLink.Object2.Name;
		_DataSource.ObjectsTree.Root.Children.Add(changingImitation);

		var essentialsValue = (await docPackageToChangingLink.Object1.Attributes.GetByName(_REPORTS_ESSENTIALS_ATTR, cancellationToken))?.Value;

		if (essentialsValue is not BinaryValue binaryValue || essentialsValue.IsEmpty)
			return;

		using var essentialsStream = new MemoryStream(binaryValue.Value);
		var complectEssentials = ComplectEssentials.Parse(essentialsStream);

		var changingPage = new Welletec.Reports.Builder.ProcessableObject("changing_page", _DataSource.ObjectsTree);
		changingImitation.Children.Add(changingPage);

		// With end-to-end package numbering a single total is stored, for example "package=12".
		// Otherwise pages are counted per changes list, so lists a, a, b give "a=2;b=1".
		if (_Context.Parameters is { GeneratePackage: true, UseEndToEndNumbering: true })
		{
			var totals = complectEssentials.Pages.Count;
			AddChangingAttribute(changingImitation, "page_totals", new StringValue { Value = $"package={totals}" });
		}
		else
		{
			var pageTotalsCount = new Dictionary<string, int>();

			foreach (var page in complectEssentials.Pages)
			{
				if (!pageTotalsCount.TryAdd(page.ChangesListId, 1))
					pageTotalsCount[page.ChangesListId] += 1;
			}

			AddChangingAttribute(changingImitation, "page_totals", new StringValue { Value = string.Join(";", pageTotalsCount.Select(item => $"{item.Key}={item.Value}")) });
		}

		AddChangingAttribute(changingImitation, "changing_done", new Welletec.ComplexValues.BooleanValue { Value = changingDone });

		// Every page appends its six attributes to the same single changing_page node, in page
		// order, so two pages add twelve attributes.
		foreach (var complectEssentialsPage in complectEssentials.Pages)
		{
			AddChangingAttribute(changingPage, "page_no", new StringValue { Value = complectEssentialsPage.PageNumber });
			AddChangingAttribute(changingPage, "skv_no", new StringValue { Value = complectEssentialsPage.PageThroughNumber });
			AddChangingAttribute(changingPage, "page_status", new Welletec.ComplexValues.IntegerValue { Value = (int)complectEssentialsPage.Status });
			AddChangingAttribute(changingPage, "page_id", new StringValue { Value = complectEssentialsPage.Id });
			AddChangingAttribute(changingPage, "oper_id", new StringValue { Value = complectEssentialsPage.IsOperational ? complectEssentialsPage.MainObjectId : string.Empty });
			AddChangingAttribute(changingPage, "lri_id", new StringValue { Value = complectEssentialsPage.ChangesListId });
		}
	}

	private static void AddChangingAttribute(Welletec.Reports.Builder.ProcessableObject changingPage, string name, ComplexValue value)
	{
		changingPage.Attributes.Add(new Welletec.Reports.Builder.ProcessableObjectAttribute(name, value));
	}

	/// <summary>
	/// Fills the node with ExternalId first, then the object's attributes, then the link's
	/// attributes.
	/// </summary>
	private async Task FillProcessableObjectAttributes(Welletec.Reports.Builder.ProcessableObject obj, ITechObject sourceObj, ITechObjectsLinkAttributesSource? linkAttributes,
		string outputFormat,
		CancellationToken cancellationToken)
	{
		//Атрибуты ведущего объекта
		obj.Attributes.Add(new("ExternalId", new StringValue() { Value = sourceObj.ExternalId }));
		foreach (var attribute in await sourceObj.Attributes.GetAll(cancellationToken))
			add(attribute.ObjectTypeAttribute.AttributeType.Name, attribute.Value);

		if (linkAttributes == null)
			return;

		//Атрибуты соединения
		foreach (var attribute in await linkAttributes.GetAll(cancellationToken))
			add(attribute.ObjectsTypesLinkAttribute.AttributeType.Name, attribute.Value);

		// Skips null values and names already present, so the first value of a name wins:
		// ExternalId cannot be replaced, and an object attribute takes precedence over a link
		// attribute of the same name.
		void add(string name, ComplexValue? sourceAttributeValue)
		{
			if (sourceAttributeValue == null || obj.Attributes.Any(attribute => attribute.Name.Equals(name)))
				return;

			// Overwrites the Value of the received string or text instance with its formatted form
			// and then stores that same instance, so the stored text already follows the output
			// format.
			switch (sourceAttributeValue)
			{
				case StringValue stringValue:
					stringValue.Value = stringValue.ToString(outputFormat, CultureInfo.CurrentUICulture);
					break;
				case TextValue textValue:
					textValue.Value = textValue.ToString(outputFormat, CultureInfo.CurrentUICulture);
					break;
			}

			obj.Attributes.Add(new(name, sourceAttributeValue));
		}
	}
	/// <summary>
	/// Names the node after the object's type. Only the first file is used: its content is written
	/// to the temporary folder as "&lt;new GUID in N format&gt;&lt;extension&gt;", registered in
	/// ExternalFiles under that GUID, and linked through a "Content" FileValue attribute.
	/// </summary>
	private async Task<Welletec.Reports.Builder.ProcessableObject> CreateProcessableObject(ITechObject sourceObject,
			   ITechObjectsLink? link, CancellationToken cancellationToken)
	{
		if (sourceObject == null)
			throw new ArgumentNullException(nameof(sourceObject));
		var result = new Welletec.Reports.Builder.ProcessableObject(sourceObject.Type.Name, _DataSource.ObjectsTree);
		await FillProcessableObjectData(result, sourceObject, link, cancellationToken);

		var files = await sourceObject.Files.GetAll(cancellationToken);
		var file = files.FirstOrDefault();
		if (file == null)
			return result;

		var additionalValue = new Welletec.Reports.Builder.FileValue
		{
			LinkedFileId = Guid.NewGuid()
		};

		var attribute = new Welletec.Reports.Builder.ProcessableObjectAttribute("Content")
		{
			Value = additionalValue
		};

		var content = await file.GetContent(cancellationToken);
		var extension = Path.GetExtension(file.Name);
		var filePath = Path.Combine(_Context.TemporaryPath, $"{additionalValue.LinkedFileId:N}{extension}");

		await System.IO.File.WriteAllBytesAsync(filePath, content, cancellationToken);

		_DataSource.ExternalFiles.Add(additionalValue.LinkedFileId, filePath);

		result.Attributes.Add(attribute);

		return result;
	}
	private async Task FillProcessableObjectData(Welletec.Reports.Builder.ProcessableObject procObj, ITechObject sourceObject, ITechObjectsLink? link, CancellationToken cancellationToken)
	{
		// The result is "P", "PS" or "PS1", depending on the configured format.
		var outputFormat = "P" + EnsureComplexValueFormat(_Configuration.ObjectOutputFormat);

		// Uses the object's string form as the display name and falls back to its Name when that
		// form is empty.
		procObj.Name = await sourceObject.ToStringAsync();
		if (string.IsNullOrEmpty(procObj.Name))
			procObj.Name = sourceObject.Name;

		// Derived from FamilyId, so every object with the same FamilyId gets the same SourceId;
		// AddTemplatedData relies on this to locate template originals with StringToIntId.
		procObj.SourceId = IntIdToString(sourceObject.FamilyId);

		await FillProcessableObjectAttributes(procObj, sourceObject, link?.Attributes, outputFormat, cancellationToken);

		//Атрибуты для работы
		procObj.Attributes.Add(new("TypeName", new StringValue() { Value = sourceObject.Type.Name }));
		procObj.Attributes.Add(new("KeyAttribute", new StringValue() { Value = sourceObject.Name }));
		procObj.Attributes.Add(new("Version", new StringValue() { Value = sourceObject.Version }));
		procObj.Attributes.Add(new("VersionId", new IntegerValue() { Value = sourceObject.Id }));
		// Copies the value of the attribute named "Номер операции" under OperationIndex when the
		// node has that attribute.
		if (procObj.Attributes.Contains("Номер операции"))
			procObj.Attributes.Add(new("OperationIndex", procObj.Attributes["Номер операции"].Value));

		if (link != null &&
			link.Quantity != null)
		{
			procObj.Attributes.Add(new("Quantity", new Welletec.ComplexValues.DoubleValue() { Value = link.Quantity.Value }));
		}
		// Operation nodes record the keys of templates that exclude this operation's FamilyId; the
		// set stays empty when none do.
		if (procObj.IsInstanceOf(_COMMON_OPERATION_TYPE))
		{
			var excludedReports = new IdentifiersSetValue();
			procObj.Attributes.Add(new("unused_reports", excludedReports));
			foreach (var template in _Context.Parameters.Templates.Where(item => item.ExcludedOperations.Contains(sourceObject.FamilyId)))
				excludedReports.Add(template.Key);
		}
	}
	/// <summary>
	/// Adds the objects linked from dataSource under parent, taking one pass per model item with
	/// that item's filter and then recursing into the item's sub-items. Each linked object is
	/// handled at most once per call, even when several items reach it.
	/// </summary>
	private async Task FillProcessableObjectChildren(Welletec.Reports.Builder.ProcessableObject parent, ITechObject dataSource, IEnumerable<IPresentationModelItem> modelItems,
		CancellationToken cancellationToken)
	{
		if (parent == null)
			throw new ArgumentNullException(nameof(parent));

		if (dataSource == null)
			throw new ArgumentNullException(nameof(dataSource));

		if (modelItems == null)
			throw new ArgumentNullException(nameof(modelItems));

		var usedTechObjects = new HashSet<ITechObject>();

		foreach (var modelItem in modelItems)
		{
			foreach (var link in await GetLinks(dataSource, modelItem.Filter,
					TechObjectsTypesLinkDirection.Forward, cancellationToken))
			{
				var child = link.Object2;
				if (usedTechObjects.Add(child))
				{
					// A workshop gets no node of its own. In end-to-end mode its actual technology
					// card's children are inlined first using all second-level presentation items,
					// and then the workshop's own children are inlined into the same parent.
					if (!string.IsNullOrEmpty(_COMMON_WORKSHOP_TYPE) && child.IsInstanceOf(_COMMON_WORKSHOP_TYPE))
					{
						if(_Context.Parameters.CreateEndToEndDocument)
						{
							var techCard = await GetActualTc(child, cancellationToken);
							if (techCard != null)
								await FillProcessableObjectChildren(parent, techCard, _Context.PresentationModel.Items.SelectMany(item => item.Items), cancellationToken);
						}

						await FillProcessableObjectChildren(parent, child, modelItem.Items, cancellationToken);
					}
					else
					{
						if (!string.IsNullOrEmpty(_COMMON_OPERATION_TYPE))
						{
							if(_Context.Parameters.CreateEndToEndDocument)
							{
								// In end-to-end mode an operation with a technology card is
								// replaced by that card's inlined children; without a card it
								// falls through and gets a normal node.
								if (link.Object2.IsInstanceOf(_COMMON_OPERATION_TYPE))
								{
									var techCard = await GetActualTc(child, cancellationToken);
									if (techCard != null)
									{
										await FillProcessableObjectChildren(parent, techCard, _Context.PresentationModel.Items.SelectMany(item => item.Items), cancellationToken);
										continue;
									}
								}
							}
						}

						var childProcObj = await CreateProcessableObject(child, link, cancellationToken);
						// Records the link so AddTemplatedData can later look up this node's
						// template state.
						_ObjectsLinks?.Add(childProcObj, link);

						parent.Children.Add(childProcObj);
						childProcObj.Attributes.Add(new("LinkTypeName", new StringValue() { Value = link.ObjectsTypesLink.LinkType.Name }));
						await FillProcessableObjectChildren(childProcObj, child, modelItem.Items, cancellationToken);
					}
				}
			}
		}
	}
	//Технологическая карта
	async Task<ITechObject?> GetActualTc(ITechObject sourceObject, CancellationToken cancellationToken) =>
		(await sourceObject.Links.Find(_TEMPLATE_OPER_LINK_TYPE, TechObjectsTypesLinkDirection.Forward, _COMMON_TECHNOLOGY_TYPE,
		cancellationToken))
		.FirstOrDefault()?.Object2;

	/// <summary>
	/// Marks the root of the document tree Original and each descendant with the template state of
	/// its recorded link. Different nodes also get the SourceId and Id of the tree node whose
	/// SourceId decodes to the template original's FamilyId. Every descendant must be in
	/// _ObjectsLinks, so this has to run before AddTtpExcludedObjects adds the nodes it creates.
	/// </summary>
	private async Task AddTemplatedData(ProcessableObject etpObject, CancellationToken cancellationToken)
	{
		AddTemplateState(etpObject, TemplateObjectState.Original);

		var templateManager = _Context.Repository.TemplateManager;

		var tree = etpObject.Tree;
		var children = GetAllChildren(etpObject);
		var links = children.Select(item => _ObjectsLinks[item]).ToList();

		var templateStates = await templateManager.GetObjectsTemplatedStates(links, cancellationToken);
		// Requests originals once per FamilyId by keeping the first object of each family, and the
		// results are then looked up by FamilyId.
		var originalObjects = await templateManager.GetOriginalObjects(links
			.Select(item => item.Object2)
			.GroupBy(item => item.FamilyId)
			.Select(item => item.First())
			.ToList(), cancellationToken);

		await Task.Run(() =>
		{
			// children and links share indexes, so entry i of each describes the same node;
			// cancellation breaks out and leaves the later nodes without a state.
			for (var i = 0; i < children.Count; i++)
			{
				if (cancellationToken.IsCancellationRequested)
					break;

				var link = links[i];
				var state = MapState(templateStates[link.Id]);
				var child = children[i];
				var sourceObject = link.Object2;

				AddTemplateState(child, state);

				if (state == TemplateObjectState.Different && originalObjects.TryGetValue(sourceObject.FamilyId, out var templateObject))
				{
					// Searches the whole tree; nodes whose SourceId is not a GUID decode to 0.
					var originalNode = tree.FirstOrDefault(obj => StringToIntId(obj.SourceId) == templateObject.FamilyId);
					if (originalNode != null)
					{
						child.Attributes.Add(new("TechTemplateOriginalSourceId", new StringValue { Value = originalNode.SourceId }));
						child.Attributes.Add(new("TechTemplateOriginalId", new StringValue { Value = originalNode.Id.ToString() }));
					}
				}
			}
		}, cancellationToken);
	}
}
