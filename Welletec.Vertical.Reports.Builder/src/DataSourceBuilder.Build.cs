using Welletec.Reports.Builder;
using Welletec.Vertical.Core;

namespace Welletec.Vertical.Reports.Builder;

internal partial class DataSourceBuilder
{
	/// <summary>
	/// Builds the tree under the root: the main object with its children by the presentation model,
	/// for a variative technology also its prototype counterpart with the template states of the
	/// main object's descendants and the excluded prototype objects, then the package's changings.
	/// </summary>
	private async Task<Welletec.Reports.Builder.DataSource> Build(ITechObject? mainObject, CancellationToken cancellationToken)
	{
		// Без главного объекта комплект строится для самого техпроцесса.
		mainObject ??= _Context.Technology;
		_DataSource = new Welletec.Reports.Builder.DataSource();
		var root = _DataSource.ObjectsTree.Root;
		// IsInstanceOf of the created objects needs the class hierarchy first.
		FillTreeMetadataClassesAndFilters(_Context.Repository.Model, _DataSource.ObjectsTree.Metadata);

		var modelItems = GetMainObjectModelItems(mainObject, _Context.PresentationModel?.Items ?? []);
		var etpObject = await CreateProcessableObject(mainObject, null, cancellationToken);
		root.Children.Add(etpObject);
		await FillProcessableObjectChildren(etpObject, mainObject, modelItems, cancellationToken);

		// Template states exist only for the objects of a variative technology.
		var templateManager = _Context.Repository.TemplateManager;
		if (await templateManager.GetTechnologyTemplatedType(_Context.Technology, cancellationToken) == TechTemplatedType.Variative)
		{
			var ttpSource = mainObject.Id == _Context.Technology.Id
				? await templateManager.GetPrototypeTechnology(_Context.Technology, cancellationToken)
				: await templateManager.GetOriginalObject(mainObject, cancellationToken);
			// The prototype tree is built in the same tree before the states, so that AddTemplatedData
			// finds the originals there; without a prototype the main object is its own original.
			var ttpObject = etpObject;
			if (ttpSource != null)
			{
				ttpObject = await CreateProcessableObject(ttpSource, null, cancellationToken);
				root.Children.Add(ttpObject);
				await FillProcessableObjectChildren(ttpObject, ttpSource, modelItems, cancellationToken);
			}
			// AddTtpExcludedObjects reads the states set here and adds children that have no link.
			await AddTemplatedData(etpObject, cancellationToken);
			await AddTtpExcludedObjects(etpObject, ttpObject, cancellationToken);
		}

		await AddChangings(cancellationToken);

		return _DataSource;
	}

	/// <summary>
	/// Returns the child items of the model items whose filter admits the main object's type; a level
	/// with no such item is searched one level deeper, so a main object below the technology is
	/// expanded by its own level of the model.
	/// </summary>
	private IEnumerable<IPresentationModelItem> GetMainObjectModelItems(ITechObject mainObject, IEnumerable<IPresentationModelItem> items)
	{
		var types = _Context.Repository.Model.ObjectsTypes;
		var mainItems = items.Where(item => !string.IsNullOrEmpty(item.Filter) &&
			mainObject.IsInstanceOfAny(ParseFilter(item.Filter).Item2.Select(types.GetById))).ToList();

		if (mainItems.Any())
			return mainItems.SelectMany(item => item.Items).ToList();

		return items.Any() ? GetMainObjectModelItems(mainObject, items.SelectMany(item => item.Items).ToList()) : items;
	}
}
