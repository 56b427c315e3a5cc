/*
 * Serves the client's objects tree through three authorized POST endpoints: one item (by link or
 * by object), the direct children of an object, and the whole tree under the context object. Each
 * endpoint loads links from the repository (dynamic links when a dynamic rule is active, otherwise
 * stored links), narrows them by the current configuration and optional filters, and passes them
 * to CreateObjectsTreeItems. That method fetches attribute values in batches and calls
 * BuildObjectTreeItem once per link to produce one string per requested column. Columns arrive as
 * "kind:name" strings that ConvertColumnsToTypeNamePairs turns into pairs, and every later step
 * relies on an item's column list lining up, index for index, with those pairs. Display names and
 * position orders are filled in afterwards, and the full-tree endpoint nests items by the source
 * object of each link.
 */
using Welletec.Common.Web;
using Welletec.Common.Web.Client;
using Welletec.Common.Web.Profiles;
using Welletec.ComplexValues;
using Welletec.Measurements;
using Welletec.Reports;
using Welletec.Vertical;
using Welletec.Vertical.Core;
using Welletec.Vertical.Core.DataTransferObjects;
using Welletec.Vertical.Polynom;
using Welletec.Vertical.Web.Administration.Extensions;
using Welletec.Vertical.Web.Administration.Services;
using Welletec.Vertical.Web.Common;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Welletec.Vertical.Web.Server
{
    /// <summary>
    /// The actions read the object id, type id and dynamic rule from _Repository.Context. They do
    /// not read them from their context parameter.
    /// </summary>
    [Route("/api/client/objectsTree")]
    [ApiController]
    [Authorize]
    public class ObjectsTreeController : ControllerBase
    {
        /// <summary>
        /// Used only to open the global and per-user profiles that hold presentation models.
        /// </summary>
        private readonly ProfilesClient _ProfilesClient;
        /// <summary>
        /// Source of all objects, links, attribute values, the model and the request context. The
        /// constructor also uses its model constants to fill the TechConstant fields.
        /// </summary>
        private readonly ITechDataRepository _Repository;
        /// <summary>
        /// The TechConstant fields start as empty strings and are readonly, so the
        /// FillConstantFieldsValues call in the constructor is the only later source of their
        /// values. This one names the type that IsObjectTypeTechnology and the assigned-technology
        /// lookups test against.
        /// </summary>
        [TechConstant]
        readonly string _COMMON_TECHNOLOGY_TYPE = string.Empty;
        /// <summary>
        /// Link type name whose links connect an object to its assigned technologies. When it is
        /// empty, CreateObjectsTreeItems skips the uses-link query altogether.
        /// </summary>
        [TechConstant]
        readonly string _LINK_OPER_LINK_TYPE = string.Empty;
        /// <summary>
        /// Semicolon-separated list of object type names whose objects may carry assigned
        /// technologies. Entries are trimmed before use.
        /// </summary>
        [TechConstant]
        readonly string _LINK_OPER_TYPES = string.Empty;
        /// <summary>
        /// Name of the link attribute type whose integer value gives an item's position among its
        /// siblings in GetOrderValues.
        /// </summary>
        [TechConstant]
        readonly string _POSITION_CONTROL_LINK_ATTR = string.Empty;
        /// <summary>
        /// Link type name connecting an operation to the operation it is based on. It feeds the
        /// IsPrototypeBased column and AssignedOperations.
        /// </summary>
        [TechConstant]
        readonly string _TEMPLATE_OPER_LINK_TYPE = string.Empty;
        /// <summary>
        /// Operation type name. CreateObjectsTreeItems always adds it to the list of types queried
        /// for uses links.
        /// </summary>
        [TechConstant]
        readonly string _COMMON_OPERATION_TYPE = string.Empty;

        public ObjectsTreeController(ITechDataRepository repository, ProfilesClient profilesClient)
        {
            _Repository = repository;
            // Runs once per controller instance, before any action can read the TechConstant
            // fields.
            _Repository.Model.Constants.FillConstantFieldsValues(this);
            _ProfilesClient = profilesClient;
        }
        /// <summary>
        /// Returns one tree item, chosen by LinkId when that is set and otherwise by ObjectId. With
        /// neither set, the response is 200 with a null body. An empty Columns list is rejected
        /// with 400 before any lookup.
        /// </summary>
        [HttpPost("get-item")]
        [Consumes("application/json")]
        [Produces("application/json")]
        [ProducesResponseType(200)]
        [ProducesResponseType(typeof(ProblemDetails), 400)]
        [ProducesResponseType(typeof(ProblemDetails), 404)]
        public async Task<ActionResult<TechObjectsTreeItemDto?>> GetItem([FromHeader(Name = "tech-data-context")] TechDataContextDto context, [FromBody] TechObjectsTreeItemRequestDto request, CancellationToken cancellationToken)
        {
            if (request.Columns.Count == 0)
                return Problem(Resources.ColumnsListEmpty, statusCode: 400);
            TechObjectsTreeItemDto? result = null;

            if (request.LinkId.HasValue)
            {
                var link = await _Repository.ObjectsLinks.GetById(request.LinkId.Value, cancellationToken);
                if (link is null)
                    return Problem(Resources.NotFoundLinkById, statusCode: 404);

                // With a dynamic rule active, the stored link is replaced by a dynamic link from
                // the same source object. The replacement must have the same link type name and
                // target type name, and its target must have the same name as the stored link's
                // target. If none matches, the request ends with 404.
                if (_Repository.Context.DynamicModeSettings.RuleId > 0)
                {
                    var links = await _Repository.ObjectsDynamicLinks.GetDynamicLinks(link.Object1, new[] { link.ObjectsTypesLink.LinkType.Name }, new[] { link.Object2.Type.Name }, TechObjectsTypesLinkDirection.Forward, cancellationToken);
                    link = links.FirstOrDefault(item => item.Object2.Name == link.Object2.Name);
                }
                if (link is null)
                    return Problem(Resources.NotFoundLinkById, statusCode: 404);
                // The position attribute is read for this single link. A link without that
                // attribute gets order 0.
                var order = (await GetOrderValues(new List<ITechObjectsLink> { link }, cancellationToken)).GetValueOrDefault(link.Id);
                // The link is wrapped with an empty filter string, link entries are not requested,
                // and no templated states are passed, so TemplatedState stays 0.
                result = (await CreateObjectsTreeItems(request.Columns, false, new[] { new Tuple<ITechObjectsLink, string>(link, string.Empty) }, null, cancellationToken)).FirstOrDefault();
                if (result is not null)
                    result.Order = order;
            }
            else if (request.ObjectId.HasValue)
            {
                // An object id produces a root-style item with no link, built by
                // CreateRootObjectTreeItem.
                var obj = await _Repository.Objects.GetById(request.ObjectId.Value, cancellationToken);
                if (obj is null)
                    return Problem(Resources.NotFoundLinkById, statusCode: 404);

                result = await CreateRootObjectTreeItem(request.Columns, obj, cancellationToken);
            }

            return Ok(result);
        }

        /// <summary>
        /// Returns one item per forward link of the parent object, grouped by filter and sorted by
        /// position order within each group.
        /// </summary>
        [HttpPost("get-child-items")]
        [Consumes("application/json")]
        [Produces("application/json")]
        [ProducesResponseType(200)]
        [ProducesResponseType(typeof(ProblemDetails), 400)]
        [ProducesResponseType(typeof(ProblemDetails), 404)]
        public async Task<ActionResult<List<TechObjectsTreeItemDto>>> GetChildItems([FromHeader(Name = "tech-data-context")] TechDataContextDto context, [FromBody] TechObjectsTreeItemsRequestDto request, CancellationToken cancellationToken)
        {
            if (request.Columns.Count == 0)
                return Problem(Resources.ColumnsListEmpty, statusCode: 400);

            var obj = await _Repository.Objects.GetById(request.ParentObjectId, cancellationToken);
            if (obj is null)
                return Problem(Resources.NotFoundObjectById, statusCode: 404);

            // The templated type is looked up only when the context's type derives from the
            // technology type. Otherwise it stays None and no templated states are loaded.
            TechTemplatedType technologyType = TechTemplatedType.None;
            if (IsObjectTypeTechnology())
            {
                var technology = await _Repository.Objects.GetById(_Repository.Context.ObjectId, cancellationToken);
                if (technology is null)
                    return Problem(Resources.NotFoundTechnologyById, statusCode: 404);
                technologyType = await _Repository.TemplateManager.GetTechnologyTemplatedType(technology, cancellationToken);
            }

            var result = new List<TechObjectsTreeItemDto>();
            IReadOnlyList<ITechObjectsLink> links;
            // Dynamic mode asks for forward dynamic links with empty link-type and object-type
            // lists. Otherwise the parent's stored forward links are used.
            if (_Repository.Context.DynamicModeSettings.RuleId > 0)
            {
                links = await _Repository.ObjectsDynamicLinks.GetDynamicLinks(obj, Array.Empty<string>(), Array.Empty<string>(), TechObjectsTypesLinkDirection.Forward, cancellationToken);

            }
            else
            {
                links = await obj.Links.GetAllByDirection(TechObjectsTypesLinkDirection.Forward, cancellationToken);
            }

            links = await _Repository.BatchOperations.FilterLinksByCurrentConfiguration(links.ToList(), cancellationToken);
            // Every link starts with an empty filter string. When request.Filter is set, its
            // semicolon-separated parts go to FilterLinks, and its tuples, which carry the filter
            // each link matched, replace this list.
            var filterLinks = links.Select(item => new Tuple<ITechObjectsLink, string>(item, string.Empty)).ToList();
            if (!string.IsNullOrEmpty(request.Filter))
                filterLinks = _Repository.BatchOperations.FilterLinks(links, request.Filter.Split(';'));
            // Returns an empty list, not 404, when no link is left.
            if (!filterLinks.Any())
                return result;

            Dictionary<int, TechObjectTemplatedStates>? templatedStates = null;
            // Templated states are loaded only for an operation-templated technology. It must also
            // hold that the parent is the context object itself, or that GetOriginalObject yields
            // a different object (or none) for it.
            if (technologyType == TechTemplatedType.Operation && (_Repository.Context.ObjectId == obj.Id || (await _Repository.TemplateManager.GetOriginalObject(obj, cancellationToken))?.Id != obj.Id))
                templatedStates = await _Repository.TemplateManager.GetObjectsTemplatedStates(filterLinks.Select(item => item.Item1).ToList(), cancellationToken);
            // GroupBy keeps groups in the order their first item appears, and OrderBy is stable.
            // Inside a group, positive orders come first in ascending order, while order 0 or
            // below goes last in original order; orders 3, 0, 1 come out as 1, 3, 0.
            var linksGroupedBySourceId = (await CreateObjectsTreeItems(request.Columns, request.IsLinkEntriesRequired, filterLinks, templatedStates, cancellationToken)).GroupBy(item => item.Filter).SelectMany(group => group.OrderBy(item => item.Order > 0 ? item.Order : int.MaxValue)).ToList();
            return linksGroupedBySourceId;
        }

        /// <summary>
        /// Builds the whole tree under the context object. The root item is created first; then
        /// every link reachable from it through GetAllRecursive, after configuration filtering,
        /// becomes an item attached under the item of its source object.
        /// </summary>
        [HttpPost("get-tree")]
        [Consumes("application/json")]
        [Produces("application/json")]
        [ProducesResponseType(200)]
        [ProducesResponseType(typeof(ProblemDetails), 400)]
        [ProducesResponseType(typeof(ProblemDetails), 404)]
        public async Task<ActionResult<TechObjectsTreeItemDto?>> GetAllTreeItems([FromHeader(Name = "tech-data-context")] TechDataContextDto context, [FromBody] TechObjectsTreeRequestDto request, CancellationToken cancellationToken)
        {
            if (request.Columns.Count == 0)
                return Problem(Resources.ColumnsListEmpty, statusCode: 400);

            TechTemplatedType technologyType = TechTemplatedType.None;
            var rootObj = await _Repository.Objects.GetById(_Repository.Context.ObjectId, cancellationToken);
            if (rootObj is null)
                return Problem(Resources.NotFoundObjectById, statusCode: 404);
            if (IsObjectTypeTechnology())
                technologyType = await _Repository.TemplateManager.GetTechnologyTemplatedType(rootObj, cancellationToken);
            var result = await CreateRootObjectTreeItem(request.Columns, rootObj, cancellationToken);
            var links = (await _Repository.BatchOperations.FilterLinksByCurrentConfiguration((await rootObj.Links.GetAllRecursive(cancellationToken)).ToList(), cancellationToken))?.ToList();
            // With no links left after configuration filtering, the root item is returned alone.
            if (!links?.Any() ?? true)
                return result;
            List<Tuple<ITechObjectsLink, string>>? filterLinks = null;
            // With a presentation model name, only links selected by the model's item hierarchy
            // are kept. A missing profile or model surfaces as InvalidOperationException and
            // becomes a 404 carrying its message.
            if (request.PresentationModelName is not null)
            {
                try
                {
                    filterLinks = await FilterLinksByPresentationModel(rootObj, links.ToList(), request.PresentationModelName, cancellationToken);
                }
                catch (InvalidOperationException ex)
                {
                    return Problem(ex.Message, statusCode: 404);
                }
            }
            else
                filterLinks = links?.Select(item => new Tuple<ITechObjectsLink, string>(item, string.Empty)).ToList();
            if (!filterLinks?.Any() ?? true)
                return result;

            Dictionary<int, TechObjectTemplatedStates>? templatedStates = null;
            // Besides the operation template type, the only condition here is that the root's
            // original object differs from the root.
            if (technologyType == TechTemplatedType.Operation && (await _Repository.TemplateManager.GetOriginalObject(rootObj, cancellationToken))?.Id != rootObj.Id)
                templatedStates = await _Repository.TemplateManager.GetObjectsTemplatedStates(filterLinks.Select(item => item.Item1).ToList(), cancellationToken);
            // Items are keyed by the id of their link's source object, which is what
            // FillTreeItemChildrenRecursive looks up with each item's SourceObject.Id.
            var linksGroupedBySourceId = (await CreateObjectsTreeItems(request.Columns, request.IsLinkEntriesRequired, filterLinks, templatedStates, cancellationToken)).GroupBy(item => item.Link.ObjectId1).ToDictionary(group => group.Key, group => group.ToList());

            FillTreeItemChildrenRecursive(result, linksGroupedBySourceId);
            return result;
        }
        /// <summary>
        /// Turns each "kind:name" column into a (kind, name) pair: "0" is a property, "1" an object
        /// attribute and "2" a link attribute. Any other kind becomes "-1" but keeps its name, and
        /// a column without exactly one colon becomes ("-1", ""). So "1:Weight" gives
        /// ("1","Weight"), "5:Weight" gives ("-1","Weight") and "a:b:c" gives ("-1",""). The output
        /// holds one pair per input column, in order, which keeps column positions aligned.
        /// </summary>
        private static List<KeyValuePair<string, string>> ConvertColumnsToTypeNamePairs(List<string> columns)
        {
            var pairs = columns.Select(item => item.Split(':')).ToList();
            var result = new List<KeyValuePair<string, string>>();
            foreach (var pair in pairs)
            {
                if (pair.Length != 2)
                    result.Add(new KeyValuePair<string, string>("-1", string.Empty));
                else
                {
                    string type = new[] { "0", "1", "2" }.Contains(pair[0]) ? pair[0] : "-1";
                    result.Add(new KeyValuePair<string, string>(type, pair[1]));
                }
            }
            return result;
        }

        /// <summary>
        /// Keeps the links that a named presentation model selects, walking the model's item tree
        /// alongside the object tree. The model is looked up in the global profile first, and in
        /// the current user's profile only when the global one lacks it.
        /// </summary>
        private async Task<List<Tuple<ITechObjectsLink, string>>> FilterLinksByPresentationModel(ITechObject rootObj, List<ITechObjectsLink> links, string presentationModelName, CancellationToken cancellationToken)
        {
            var filterLinks = new List<Tuple<ITechObjectsLink, string>>();
            var databaseName = HttpContext.GetDatabaseName();

            var globalProfile = await Profile.OpenAsync(_ProfilesClient, VerticalEnvironment.ApplicationId, null, cancellationToken)
            ?? throw new InvalidOperationException(Resources.TechModelNotFound);
            var presentationModel = await PresentationModelLoader.GetPresentationModel(globalProfile, databaseName, presentationModelName, cancellationToken);

            if (presentationModel is null)
            {
                var userId = HttpContext.GetUserId();
                var profile = await Profile.OpenAsync(_ProfilesClient, VerticalEnvironment.ApplicationId, userId, cancellationToken) ?? throw new InvalidOperationException(Resources.TechModelNotFound);
                presentationModel = await PresentationModelLoader.GetPresentationModel(profile, databaseName, presentationModelName, cancellationToken);
            }
            if (presentationModel is null)
                throw new InvalidOperationException(Resources.TechModelNotFound);
            // Only the first top-level model item is used. Its filter accepts the root object's
            // type either directly or because the root type derives from one of the filter's
            // types.
            var rootModelItem = presentationModel.Items.FirstOrDefault();
            var rootFilter = TechObjectsTreeModelItemFilter.Parse(rootModelItem?.Filter ?? string.Empty);
            if (!rootFilter.TypesIds.Contains(rootObj.Type.Id) && !rootFilter.TypesIds.Any(item => { var baseType = _Repository.Model.ObjectsTypes.GetById(item); return baseType is not null && rootObj.Type.IsDerivedFrom(baseType); }))
            {
                // A root type the model does not cover yields an empty list, which the caller
                // treats as no links.
                return filterLinks;
            }
            // Links are indexed by source object id, so each level can fetch the outgoing links of
            // one object.
            var sourceLinks = links?.GroupBy(item => item.Object1.Id).ToDictionary(group => group.Key, group => group.ToList());
            // For each child model item, the object's outgoing links are filtered by that item's
            // filter and the matches are added. Each match's target object is then processed with
            // that child item, so model depth follows tree depth. The parameters shadow the outer
            // links and sourceLinks.
            void AddFilteredLinks(int objectId, Dictionary<int, List<ITechObjectsLink>> sourceLinks, PresentationModelItem modelItem)
            {
                var links = sourceLinks.GetValueOrDefault(objectId);
                if (links is null)
                    return;
                foreach (var item in modelItem.Items)
                {
                    var filteredLinks = _Repository.BatchOperations.FilterLinks(links, new[] { item.Filter });
                    if (filteredLinks is not null && filteredLinks.Any())
                    {
                        filterLinks.AddRange(filteredLinks);
                        foreach (var link in filteredLinks)
                        {
                            AddFilteredLinks(link.Item1.Object2.Id, sourceLinks, item);
                        }
                    }
                }
            }
            if (sourceLinks is not null)
                AddFilteredLinks(rootObj.Id, sourceLinks, rootModelItem);
            return filterLinks;
        }

        /// <summary>
        /// Attaches to an item the items whose link starts at its source object, sorted as in
        /// GetChildItems, then repeats for each child. An item whose object has no outgoing links
        /// keeps its Items unchanged.
        /// </summary>
        private void FillTreeItemChildrenRecursive(TechObjectsTreeItemDto item, Dictionary<int, List<TechObjectsTreeItemDto>> source)
        {
            if (source.ContainsKey(item.SourceObject.Id))
            {
                item.Items = source[item.SourceObject.Id].GroupBy(e => e.Filter).SelectMany(group => group.OrderBy(f => f.Order > 0 ? f.Order : int.MaxValue)).ToList();
                foreach (var child in item.Items)
                {
                    FillTreeItemChildrenRecursive(child, source);
                }
            }
        }

        /// <summary>
        /// Maps each link id to the display string of its target object, falling back to the
        /// target's name when the string is empty. At most Globals.BatchSize conversions run at
        /// once. Each loop pass waits on the semaphore before starting a task, and the task
        /// releases it in finally even when ToStringAsync throws.
        /// </summary>
        private async Task<Dictionary<int, string>> GetObjectsLinksDisplayNames(List<ITechObjectsLink> links, CancellationToken cancellationToken)
        {
            var result = new ConcurrentBag<(int Key, string Value)>();
            var semaphore = new SemaphoreSlim(Globals.BatchSize, Globals.BatchSize);
            var tasks = new List<Task>();
            foreach (var link in links.Distinct())
            {
                await semaphore.WaitAsync();

                tasks.Add(Task.Run(async () =>
                {
                    try
                    {
                        var resultValue = await link.Object2.ToStringAsync();
                        // A null string is not stored here, so the link is picked up again by the
                        // sequential pass below.
                        if (resultValue is not null)
                            result.Add((link.Id, string.IsNullOrEmpty(resultValue) ? link.Object2.Name : resultValue));
                    }
                    finally
                    {
                        semaphore.Release();
                    }
                }));
            }

            await Task.WhenAll(tasks);
            // Retries, one by one, each link missing from the results, this time storing the name
            // when the string is null or empty. The dictionary of results is rebuilt for every
            // link checked.
            foreach (var link in links.Where(item => !result.ToDictionary().ContainsKey(item.Id)))
            {
                var resultValue = await link.Object2.ToStringAsync();
                result.Add((link.Id, string.IsNullOrEmpty(resultValue) ? link.Object2.Name : resultValue));
            }
            return result.ToDictionary();
        }

        /// <summary>
        /// Builds an item for an object without a link, so link-based columns come out empty and
        /// Link is null.
        /// </summary>
        private async Task<TechObjectsTreeItemDto> CreateRootObjectTreeItem(List<string> columns, ITechObject obj, CancellationToken cancellationToken)
        {
            if (columns.Count == 0)
                return new TechObjectsTreeItemDto();
            ITechObject? sourceObj = obj;
            IReadOnlyList<ITechObjectAttribute> objectsAttributesValues = new List<ITechObjectAttribute>();
            ITechObjectDynamicModeStatus? dynamicStatus = null;
            // In dynamic mode, when the object satisfies the rule and the first version id differs
            // from the object's id, the columns come from that version. If loading it returns
            // null, an empty item is returned.
            if (_Repository.Context.DynamicModeSettings.RuleId > 0)
            {
                dynamicStatus = await _Repository.ObjectsDynamicLinks.GetObjectDynamicStatus(obj.Type.Name, obj.Name, cancellationToken);
                if (dynamicStatus.SatisfiesDynamicRule && dynamicStatus.VersionIds.FirstOrDefault() != obj.Id)
                    sourceObj = await _Repository.Objects.GetById(dynamicStatus.VersionIds.FirstOrDefault(), cancellationToken);

            }
            if (sourceObj is null)
                return new TechObjectsTreeItemDto();
            List<KeyValuePair<string, string>> columnsTypeValuesPairs = new();
            // With no dynamic status, or with one that satisfies the rule, columns are parsed and
            // attributes loaded. Otherwise the pair list stays empty and the item gets no columns
            // at all.
            if (dynamicStatus?.SatisfiesDynamicRule ?? true)
            {
                columnsTypeValuesPairs = ConvertColumnsToTypeNamePairs(columns);
                objectsAttributesValues = await GetObjectsAttributesAsync(columnsTypeValuesPairs, new[] { sourceObj }, cancellationToken);
            }
            var result = await BuildObjectTreeItem(columnsTypeValuesPairs, sourceObj, null, objectsAttributesValues, new List<ITechObjectsLinkAttribute>(), null, new List<ITechObjectsLink>(), null, cancellationToken);

            if (dynamicStatus is not null)
            {
                result.DynamicStatus = dynamicStatus.ToDto();
            }

            // The display name comes from the requested object, not from the version used for the
            // columns.
            var nameToShow = await obj.ToStringAsync();
            result.SourceObject.DisplayName = string.IsNullOrEmpty(nameToShow) ? obj.Name : nameToShow;
            return result;
        }

        /// <summary>
        /// Produces one item per link tuple, plus extra items for additional link entries, returned
        /// in the order of the input links. Attribute values, uses links, link entries, display
        /// names and orders are each fetched in batches for the whole list. They are then matched
        /// back per link by object id or link id.
        /// </summary>
        private async Task<List<TechObjectsTreeItemDto>> CreateObjectsTreeItems(List<string> columns, bool isLinkEntriesRequired, IReadOnlyList<Tuple<ITechObjectsLink, string>> links, Dictionary<int, TechObjectTemplatedStates>? templatedStates, CancellationToken cancellationToken)
        {
            if (columns.Count == 0 || links.Count == 0)
                return new List<TechObjectsTreeItemDto>();
            // Change variants are fetched for the source object of the first link only and matched
            // to each link by LinkId. A link with no match gets "0" in the GroupChangeVariant
            // column.
            var changeGroupsInfo = await _Repository.ObjectsConfigurations.GetChangeVariants(links[0].Item1.Object1, cancellationToken);
            var columnsTypeValuesPairs = ConvertColumnsToTypeNamePairs(columns);
            var objects = new List<ITechObject>();

            // When any link is dynamic, attributes are loaded only for dynamic links whose status
            // satisfies the rule; a missing status counts as satisfying. Links that fail the rule
            // keep empty attribute columns.
            var dynamicLinks = links.Where(link => link.Item1 is ITechObjectsDynamicLink).ToList();
            var satisfyingDynamicLinks = dynamicLinks.Where(link =>
            {
                var satisfies = ((ITechObjectsDynamicLink)link.Item1).DynamicModeStatus?.SatisfiesDynamicRule ?? true;
                return satisfies;
            }).ToList();

            List<ITechObjectAttribute> objectsAttributesValues = new();
            List<ITechObjectsLinkAttribute> linksAttributesValues = new();

            if (dynamicLinks.Any())
            {
                if (satisfyingDynamicLinks.Any())
                {
                    foreach (var link in satisfyingDynamicLinks)
                    {
                        // Target objects are de-duplicated by id, so each object's attributes are
                        // requested once.
                        if (objects.All(item => item.Id != link.Item1.Object2.Id))
                            objects.Add(link.Item1.Object2);

                    }

                    objectsAttributesValues = (await GetObjectsAttributesAsync(columnsTypeValuesPairs, objects, cancellationToken)).ToList();
                    linksAttributesValues = (await GetLinksAttributesAsync(columnsTypeValuesPairs, satisfyingDynamicLinks.Select(item => item.Item1).ToList(), cancellationToken)).ToList();
                }

            }
            else
            {
                foreach (var link in links)
                {
                    if (!objects.Any(item => item.Id == link.Item1.Object2.Id))
                        objects.Add(link.Item1.Object2);
                }

                objectsAttributesValues = (await GetObjectsAttributesAsync(columnsTypeValuesPairs, objects, cancellationToken)).ToList();
                linksAttributesValues = (await GetLinksAttributesAsync(columnsTypeValuesPairs, links.Select(item => item.Item1).ToList(), cancellationToken)).ToList();
            }

            IReadOnlyList<ITechObjectsLink> usesLinks;
            // After this step the list always contains at least the operation type. The query
            // below therefore depends only on whether any target matches a listed type and whether
            // _LINK_OPER_LINK_TYPE is set.
            List<string>? linkOperTypes = _LINK_OPER_TYPES.Split(';', StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim()).ToList();
            if (!linkOperTypes.Contains(_COMMON_OPERATION_TYPE))
                linkOperTypes.Add(_COMMON_OPERATION_TYPE);

            if (linkOperTypes?.Any() ?? false)
            {
                // One call covers both the technology link type and the template link type,
                // forward from each matching target.
                var objectTechnologiesWithOperations = links.Where(item => item.Item1.Object2.IsInstanceOfAny(linkOperTypes)).Select(item => item.Item1.Object2).ToList();
                if (objectTechnologiesWithOperations.Any() && !string.IsNullOrEmpty(_LINK_OPER_LINK_TYPE))
                    usesLinks = await _Repository.ObjectsStaticLinks.Find(objectTechnologiesWithOperations, new[] { _LINK_OPER_LINK_TYPE, _TEMPLATE_OPER_LINK_TYPE }, TechObjectsTypesLinkDirection.Forward, cancellationToken);
                else
                    usesLinks = new List<ITechObjectsLink>();
            }
            else
                usesLinks = new List<ITechObjectsLink>();

            // Entries of the product configuration binding kind are fetched only when the caller
            // asks for them.
            var allLinksEntries = isLinkEntriesRequired ? await _Repository.BatchOperations.GetAllLinksEntries(links.Select(item => item.Item1).ToList(), TechObjectsLinkEntryType.ProductConfigurationBinding, cancellationToken) : Array.Empty<ITechObjectsLinkEntry>();
            var result = new List<TechObjectsTreeItemDto>();
            for (int i = 0; i < links.Count; i++)
            {
                var link = links[i];
                var templatedState = templatedStates?[link.Item1.Id];
                var variantInfo = changeGroupsInfo.FirstOrDefault(item => item.LinkId == link.Item1.Id);
                var treeItem = await BuildObjectTreeItem(columnsTypeValuesPairs, link.Item1.Object2, link.Item1, objectsAttributesValues, linksAttributesValues, templatedState, usesLinks, variantInfo, cancellationToken);
                // The tuple's filter string is copied onto the item so callers can group items by
                // it.
                treeItem.Filter = link.Item2;
                result.Add(treeItem);
            }
            if (isLinkEntriesRequired && allLinksEntries.Any())
            {

                // A ToList snapshot is iterated because clones are appended to result inside the
                // loop.
                foreach (var treeItem in result.Where(item => item is not null && item.Link is not null).ToList())
                {
                    // The first entry for the link stays on the original item. Every other entry
                    // for the same link produces a clone with its own link DTO carrying that
                    // entry. The clone shares the source object, order and assignments and gets a
                    // copy of the columns.
                    treeItem.Link!.Entry = allLinksEntries.FirstOrDefault(item => item.Link.Id == treeItem.Link.Id)?.ToDto();
                    foreach (var entry in allLinksEntries)
                    {
                        if (entry.Link.Id == treeItem.Link.Id && entry.Id != treeItem.Link.Entry?.Id)
                        {
                            var newLink = new TechObjectsLinkDto()
                            {
                                Id = treeItem.Link.Id,
                                ObjectId1 = treeItem.Link.ObjectId1,
                                ObjectId2 = treeItem.Link.ObjectId2,
                                ObjectsTypesLinkId = treeItem.Link.ObjectsTypesLinkId,
                                IsExternal = treeItem.Link.IsExternal,
                                Entry = entry.ToDto(),
                            };
                            var newColumns = treeItem.Columns.ToList();
                            if (entry.Link.ObjectsTypesLink.IsQuantity)
                            {
                                // The Quantity column is located by name alone, whatever its kind.
                                // Its index is valid in Columns because BuildObjectTreeItem adds
                                // exactly one column per pair. For a quantity link with entries
                                // whose MaxQuantity values are 2 and 5, the original shows 2 and
                                // the clone shows 5.
                                var quantityColumn = columnsTypeValuesPairs.FindIndex(item => item.Value == "Quantity");
                                if (quantityColumn != -1)
                                    newColumns[quantityColumn] = entry.MaxQuantity.ToString();
                            }
                            var treeItemWithEntry = new TechObjectsTreeItemDto()
                            {
                                SourceObject = treeItem.SourceObject,
                                Filter = treeItem.Filter,
                                AssignedTechnologies = treeItem.AssignedTechnologies,
                                Link = newLink,
                                LinkId = treeItem.LinkId,
                                ObjectsTypesLinkId = treeItem.ObjectsTypesLinkId,
                                AssignedOperations = treeItem.AssignedOperations,
                                DynamicStatus = treeItem.DynamicStatus,
                                Order = treeItem.Order,
                                Columns = newColumns,
                            };

                            result.Add(treeItemWithEntry);
                        }
                        else if (entry.Link.Id == treeItem.Link.Id)
                        {
                            // For the entry kept on the original item, a quantity link has its
                            // Quantity column overwritten in place with the entry's MaxQuantity.
                            var newColumns = treeItem.Columns.ToList();
                            if (entry.Link.ObjectsTypesLink.IsQuantity)
                            {
                                var quantityColumn = columnsTypeValuesPairs.FindIndex(item => item.Value == "Quantity");
                                if (quantityColumn != -1)
                                    newColumns[quantityColumn] = entry.MaxQuantity.ToString();

                                treeItem.Columns = newColumns;
                            }
                        }
                    }
                }
            }

            // Display names are keyed by link id. An item with no link looks up -1 and falls back
            // to the object name.
            var displayNamesDict = await GetObjectsLinksDisplayNames(links.Select(item => item.Item1).ToList(), cancellationToken);
            foreach (var item in result.Where(item => item is not null))
                item.SourceObject.DisplayName = displayNamesDict.GetValueOrDefault(item.Link?.Id ?? -1) ?? item.SourceObject.Name;

            // Items without a position attribute get order 0, which the callers' sort places last.
            var orderDict = await GetOrderValues(links.Select(item => item.Item1).ToList(), cancellationToken);
            foreach (var item in result.Where(item => item is not null))
                item.Order = orderDict.GetValueOrDefault(item.Link?.Id ?? -1);
            // Sorting by the index of each item's link id in the input restores input order.
            // Because OrderBy is stable, a clone appended at the end lands right after its
            // original, so links 5, 7, 9 with a clone of 7 give 5, 7, 7, 9.
            return result.OrderBy(item => links.Select(link => link.Item1.Id).ToList().IndexOf(item.Link?.Id ?? -1)).ToList();
        }
        /// <summary>
        /// Loads values only for attribute types named by kind "1" columns. With no such column,
        /// the repository is not called and an empty list is returned.
        /// </summary>
        private async Task<IReadOnlyList<ITechObjectAttribute>> GetObjectsAttributesAsync(List<KeyValuePair<string, string>> columns, IReadOnlyList<ITechObject> objects, CancellationToken cancellationToken)
        {
            List<string?> columnAttrTypesNames = columns.Where(item => item.Key == "1").Select(item => item.Value).ToList();
            if (!columnAttrTypesNames.Any())
                return new List<ITechObjectAttribute>();
            var attrTypes = _Repository.Model.AttributesTypes.Where(attr => columnAttrTypesNames.Contains(attr.Name)).ToList();
            return await _Repository.BatchOperations.GetObjectsAttributesValues(objects, attrTypes, cancellationToken);
        }

        /// <summary>
        /// Same as GetObjectsAttributesAsync, for link attributes named by kind "2" columns.
        /// </summary>
        private async Task<IReadOnlyList<ITechObjectsLinkAttribute>> GetLinksAttributesAsync(List<KeyValuePair<string, string>> columns, IReadOnlyList<ITechObjectsLink> links, CancellationToken cancellationToken)
        {
            List<string?> linksAttrTypesNames = columns.Where(item => item.Key == "2").Select(item => item.Value).ToList();
            if (!linksAttrTypesNames.Any())
                return new List<ITechObjectsLinkAttribute>();
            var attrTypes = _Repository.Model.AttributesTypes.Where(attr => linksAttrTypesNames.Contains(attr.Name)).ToList();
            return await _Repository.BatchOperations.GetLinksAttributesValues(links, attrTypes, cancellationToken);
        }

        /// <summary>
        /// Converts one object and its link, which may be null, into exactly one column string per
        /// pair, by pair position. Kind "0" goes through CreatePropertyColumn, "1" and "2" read the
        /// object's or link's attribute value by type name, and any other kind gives an empty
        /// string.
        /// </summary>
        private async Task<TechObjectsTreeItemDto> BuildObjectTreeItem(List<KeyValuePair<string, string>> columns,
            ITechObject obj,
            ITechObjectsLink? link,
            IReadOnlyList<ITechObjectAttribute> objectsAttributesValues,
            IReadOnlyList<ITechObjectsLinkAttribute> linksAttributesValues,
            TechObjectTemplatedStates? templatedState,
            IReadOnlyList<ITechObjectsLink>? usesLinks,
            TechObjectVariantInfoDto? variantInfo,
            CancellationToken cancellationToken)
        {
            var objectAttributesDict = objectsAttributesValues.Where(a => a.Object.Id == obj.Id).ToDictionary(a => a.ObjectTypeAttribute.AttributeType.Name);
            // With a null link, the comparison against link?.Id never matches, so this dictionary
            // is empty.
            var linkAttributesDict = linksAttributesValues.Where(a => a.Link.Id == link?.Id).ToDictionary(a => a.ObjectsTypesLinkAttribute.AttributeType.Name);
            var objColumns = new List<string>(columns.Count);
            foreach (var column in columns)
            {
                switch (column.Key)
                {
                    case "0":
                        // The link may really be null for root items. CreatePropertyColumn reads
                        // it only through null checks.
                        objColumns.Add(await CreatePropertyColumn(column.Value!, link!, obj, templatedState, usesLinks!, variantInfo, cancellationToken));
                        break;
                    case "1":
                        objectAttributesDict.TryGetValue(column.Value!, out var objAttr);
                        objColumns.Add(objAttr?.Value.ToString() ?? string.Empty);
                        break;
                    case "2":
                        linkAttributesDict.TryGetValue(column.Value!, out var linkAttr);
                        objColumns.Add(linkAttr?.Value.ToString() ?? string.Empty);
                        break;
                    default:
                        objColumns.Add(string.Empty);
                        break;
                }
            }
            return await CreateObjectTree(link!, obj, objColumns, templatedState, usesLinks!, cancellationToken);
        }

        /// <summary>
        /// Maps a property name to its text, with an unknown name giving an empty string. Quantity
        /// stays empty unless there is a link of a quantity type with a value, and TemplatedState
        /// is empty when no state was passed. IsPrototypeBased is "True" only for an operation
        /// object with a template link to another operation. AssignedTechnologies joins with commas
        /// the ids of technology objects linked from the link's target.
        /// </summary>
        private async Task<string?> CreatePropertyColumn(string columnName, ITechObjectsLink link, ITechObject obj, TechObjectTemplatedStates? templatedState, IReadOnlyList<ITechObjectsLink> usesLinks, TechObjectVariantInfoDto? variantInfo, CancellationToken cancellationToken)
        {
            return columnName switch
            {
                "AuthorName" => (await obj.GetInfo(cancellationToken))?.CreationAction.AuthorName ?? string.Empty,
                "ObjectType" => obj.Type.Id.ToString(),
                "IsReadOnly" => obj.IsReadOnly.ToString(),
                "CreatedDate" => (await obj.GetInfo(cancellationToken))?.CreationAction.Date.ToString() ?? string.Empty,
                "AccessLevel" => ((int)obj.AccessLevel).ToString(),
                "ObjectId" => obj.Id.ToString(),
                "LinkType" => link?.ObjectsTypesLink?.LinkType?.Id.ToString() ?? string.Empty,
                "IsPrototypeBased" => (obj.IsInstanceOf(_COMMON_OPERATION_TYPE) && usesLinks.Any(usesLink => usesLink.ObjectsTypesLink.LinkType.Name == _TEMPLATE_OPER_LINK_TYPE && usesLink.Object1.Id == obj.Id && usesLink.Object2.IsInstanceOf(_COMMON_OPERATION_TYPE))).ToString(),
                "Version" => obj.Version,
                "LinkId" => link?.Id.ToString() ?? string.Empty,
                "KeyAttribute" => obj.Name,
                "Quantity" => (link is not null && link.ObjectsTypesLink.IsQuantity) ? (link.Quantity.HasValue ? link.Quantity.Value.ToString() : null) ?? string.Empty : string.Empty,
                "State" => obj.State.Id.ToString(),
                "TemplatedState" => templatedState.ToString() ?? string.Empty,
                "AssignedTechnologies" => string.Join(',', usesLinks.Where(usesLink => usesLink.ObjectsTypesLink.LinkType.Name == _LINK_OPER_LINK_TYPE && usesLink.Object1.Id == link?.Object2.Id && usesLink.Object2.IsInstanceOf(_COMMON_TECHNOLOGY_TYPE)).Select(usesLink => usesLink.Object2.Id).ToList()),
                "GroupChangeVariant" => CalculateGroupChangeVariant(variantInfo),
                _ => string.Empty
            };
        }

        /// <summary>
        /// Wraps the object and its column strings into the item DTO. Order 0 and the object's name
        /// as display name are provisional values that callers overwrite.
        /// </summary>
        private async Task<TechObjectsTreeItemDto> CreateObjectTree(ITechObjectsLink objectLink, ITechObject obj, List<string> columnsResult, TechObjectTemplatedStates? templatedState, IReadOnlyList<ITechObjectsLink> usesLinks, CancellationToken cancellationToken)
        {
            var sourceObject = obj.ToDto();
            sourceObject.DisplayName = obj.Name;
            var result = new TechObjectsTreeItemDto
            {
                SourceObject = sourceObject,
                Columns = columnsResult,
                Order = 0,
                Link = objectLink?.ToDto()
            };
            // The templated state is stored as its integer value, or 0 when there is none.
            if (templatedState is not null)
                result.SourceObject.TemplatedState = (int)templatedState;
            else
                result.SourceObject.TemplatedState = 0;

            // For a dynamic link, the status is attached and Version becomes the sorted versions
            // joined by commas, for example "1,3" for versions 3 and 1. When that list is empty,
            // Version is the object's own version.
            if (objectLink is ITechObjectsDynamicLink dynamicLink)
            {
                result.DynamicStatus = dynamicLink.DynamicModeStatus.ToDto();
                result.SourceObject.Version = dynamicLink.DynamicModeStatus.Versions.Any() ? string.Join(',', dynamicLink.DynamicModeStatus.Versions.Order()) : obj.Version;
            }

            // With no uses links, both assignment lists are left unset.
            if (!usesLinks.Any())
                return result;
            // Here the type list is split without dropping empty entries and without adding the
            // operation type, unlike in CreateObjectsTreeItems.
            var linkOperTypes = _LINK_OPER_TYPES.Split(";")?.Select(item => item.Trim());
            if (linkOperTypes is not null && linkOperTypes.Any() && obj.IsInstanceOfAny(linkOperTypes))
                result.AssignedTechnologies = usesLinks.Where(usesLink => usesLink.ObjectsTypesLink.LinkType.Name == _LINK_OPER_LINK_TYPE && usesLink.Object1.Id == obj.Id && usesLink.Object2.IsInstanceOf(_COMMON_TECHNOLOGY_TYPE)).Select(usesLink => usesLink.Object2.Id).ToList();
            // Operations get the ids of the operations they are linked to by the template link
            // type.
            if (obj.IsInstanceOf(_COMMON_OPERATION_TYPE))
                result.AssignedOperations = usesLinks.Where(usesLink => usesLink.ObjectsTypesLink.LinkType.Name == _TEMPLATE_OPER_LINK_TYPE && usesLink.Object1.Id == obj.Id && usesLink.Object2.IsInstanceOf(_COMMON_OPERATION_TYPE)).Select(usesLink => usesLink.Object2.Id).ToList();

            return result;
        }

        /// <summary>
        /// Reads the position attribute for the given links and maps each link id to its integer
        /// value. A value that is not an IntegerValue counts as 0. Links without the attribute are
        /// absent, so GetValueOrDefault lookups yield 0. If the attribute type is not in the model,
        /// the map is empty.
        /// </summary>
        private async Task<Dictionary<int, int>> GetOrderValues(List<ITechObjectsLink> links, CancellationToken cancellationToken)
        {
            var order = new Dictionary<int, int>();
            var positionAttributeType = _Repository.Model.AttributesTypes.GetByName(_POSITION_CONTROL_LINK_ATTR);
            if (positionAttributeType is not null)
            {
                var positionAttributes = await _Repository.BatchOperations.GetLinksAttributesValues(links.Distinct().ToList(), positionAttributeType, cancellationToken);
                if (positionAttributes.Any())
                {
                    foreach (var item in positionAttributes)
                        order.Add(item.Link.Id, (item.Value as IntegerValue)?.Value ?? 0);
                }
            }
            return order;
        }

        /// <summary>
        /// True when the context's object type derives, by IsDerivedFrom, from the type named by
        /// _COMMON_TECHNOLOGY_TYPE. False when either type is missing from the model.
        /// </summary>
        private bool IsObjectTypeTechnology()
        {
            var objectType = _Repository.Model.ObjectsTypes.GetById(_Repository.Context.TypeId);
            if (objectType is null)
                return false;
            var technologyType = _Repository.Model.ObjectsTypes.GetByName(_COMMON_TECHNOLOGY_TYPE);
            return technologyType is not null && objectType.IsDerivedFrom(technologyType);
        }

        /// <summary>
        /// Encodes variant info as "0" for none, "1" for a non-basic variant and "2" for a basic
        /// one.
        /// </summary>
        private string CalculateGroupChangeVariant(TechObjectVariantInfoDto? variantInfo)
        {
            if (variantInfo is null)
                return "0";
            else if (!variantInfo.IsBasic)
                return "1";
            else
                return "2";
        }
    }
}
