/*
 * Reads links between tech objects in the dynamic (effectivity) mode through the Loodsman client
 * and turns each returned linked-object row into a dynamic link, keeping only links whose status
 * satisfies the current dynamic rule where the base-class contract asks for links. The link
 * queries (GetDynamicLinks, GetObjectsDynamicLinks and Any) are built by CreateLoodsmanRequest
 * from the repository context's dynamic mode settings, so every such query uses the rule id, quick
 * parameters and final product in force at call time. GetDynamicLinks resolves a version id for
 * each row, loads properties for all of them in one call, then builds the link descriptions on
 * thread-pool tasks; the batch overload runs one lookup per object under a semaphore. Rule,
 * rule-parameter and per-object status queries expose the rule configuration, and the explicit
 * interface members forward to the public methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Welletec.ComplexValues;
using Welletec.Vertical.Core;
using Welletec.Vertical.Loodsman;

namespace Welletec.Vertical.Core.Loodsman
{
    /// <inheritdoc cref="ITechObjectsDynamicLinksSource"/>
    class TechObjectsDynamicLinksSource : TechObjectsLinksSourceBase, ITechObjectsDynamicLinksSource
    {
        //--------------------------------------------------------------------------------
        public TechObjectsDynamicLinksSource(TechDataRepository repository) : base(repository)
        {
        }
        //--------------------------------------------------------------------------------
        public override async Task<IReadOnlyList<ITechObjectsLink>> GetObjectLinks(ITechObject techObject, TechObjectsTypesLinkDirection direction, CancellationToken cancellationToken)
        {
            // No link-name or type filter is passed, so every link type in the direction is
            // fetched; only links whose DynamicModeStatus reports SatisfiesDynamicRule are
            // returned.
            return (await GetDynamicLinks(techObject, null, null, direction, cancellationToken)).Where(link => link.DynamicModeStatus.SatisfiesDynamicRule).ToList();
        }
        //--------------------------------------------------------------------------------
        public override async Task<IReadOnlyList<ITechObjectsLink>> GetObjectsLinks(ITechObject object1, ITechObject object2, TechObjectsTypesLinkDirection direction, CancellationToken cancellationToken)
        {
            // Same rule filtering as GetObjectLinks, applied to the rows matched against object2
            // by GetObjectsDynamicLinks.
            return (await GetObjectsDynamicLinks(object1, object2, direction, cancellationToken)).Where(link => link.DynamicModeStatus.SatisfiesDynamicRule).ToList();
        }
        //--------------------------------------------------------------------------------
        public override async Task<IReadOnlyList<ITechObjectsLink>> GetAllRecursive(ITechObject techObject, CancellationToken cancellationToken)
        {
            // Collects every link found while walking down from techObject and also serves as the
            // visited set, because link ids already in it are skipped.
            var childrenLinks = new List<ITechObjectsLink>();
            // The root must satisfy the dynamic rule itself; otherwise the walk never starts and
            // an empty list is returned.
            var dynamicStatus = await Repository.ObjectsDynamicLinks.GetObjectDynamicStatus(techObject.Type.Name, techObject.Name, cancellationToken);
            if (!dynamicStatus.SatisfiesDynamicRule)
            {
                return childrenLinks;
            }
            // Recursive depth-first step: fetches the Down links of obj, keeps those whose Id is
            // not collected yet, appends them and recurses into each link's Object2. Deduplication
            // by Id stops cycles: from A with A->B and B->A, it adds A->B, then B->A, then finds
            // A->B already present and returns.
            async Task add(ITechObject obj)
            {
                var links = await Repository.ObjectsDynamicLinks.GetObjectLinks(obj, TechObjectsTypesLinkDirection.Down, cancellationToken);
                // Stops when the call returns null or every returned link is already collected.
                if (links == null || !links.Any(item => !childrenLinks.Select(link => link.Id).Contains(item.Id)))
                {
                    return;
                }
                // Only unseen links are added and recursed into, so each link id appears once in
                // the result.
                links = links.Where(item => !childrenLinks.Select(link => link.Id).Contains(item.Id)).ToList();
                childrenLinks.AddRange(links);
                foreach (var link in links)
                {
                    // Each recursion is awaited in turn, so the traversal is depth-first and
                    // childrenLinks is never changed concurrently.
                    await add(link.Object2);
                }
            }
            await add(techObject);
            return childrenLinks;
        }
        //--------------------------------------------------------------------------------
        //----- Dynamic --------------------------------------------------------------------
        //--------------------------------------------------------------------------------
        public async Task<IReadOnlyList<ITechObjectsDynamicLink>> GetDynamicLinks(ITechObject techObject, IEnumerable<string> linkNames, IEnumerable<string> typeNames, TechObjectsTypesLinkDirection direction, CancellationToken cancellationToken)
        {
            // A null object yields an empty list rather than an exception; Any throws in the same
            // case.
            var result = new List<TechObjectsDynamicLink>();
            if (techObject == null)
            {
                return result;
            }
            // The request carries the current rule settings and the link type names allowed for
            // the object's type in the requested direction.
            var linkedObjectsRequest = await CreateLoodsmanRequest(techObject, linkNames, direction);
            var linkedObjects = (await Repository.LoodsmanClient.Effectivity.GetDynamicLinkedObjectsAsync(linkedObjectsRequest, cancellationToken)).ToList();
            // An empty answer returns before the property lookup, so no property query is made
            // with an empty id list.
            if (linkedObjects == null || linkedObjects.Count == 0)
            {
                return [];
            }
            var obj1 = techObject;
            // Builds one comma-separated id list for a single batch property query. A row with
            // PassedVersions 1 and a numeric IdVersions uses that id; any other row uses
            // LinkedVersionId. For example rows (PassedVersions 1, IdVersions "57") and
            // (PassedVersions 2, LinkedVersionId 40) give "57,40".
            string versionsStr = string.Join(',', linkedObjects.Select(item => item.PassedVersions == 1 && int.TryParse(item.IdVersions, out var ver) ? ver : item.LinkedVersionId));
            // Properties are keyed by IdVersion; ToDictionary throws ArgumentException if the
            // answer holds the same IdVersion twice.
            var propObjects = (await Repository.LoodsmanClient.ObjectInfo.GetPropObjectsAsync(versionsStr, 0, cancellationToken)).ToDictionary(item => item.IdVersion);
            var tasks = new List<Task<TechObjectsDynamicLink>>();
            foreach (var linkedObject in linkedObjects)
            {
                // An unknown external type id gives null, which the filter below treats as type id
                // 0.
                var objectType = Repository.Model.ObjectsTypes.GetByExternalId(linkedObject.TypeId);
                // With a non-empty typeNames filter, rows whose type is not an instance of any
                // listed name are skipped; a null or empty filter keeps every row.
                if (typeNames != null && typeNames.Any() && typeNames.Any(typeName => IsInstanceOf(objectType?.Id ?? 0, typeName)) == false)
                {
                    continue;
                }
                // Must pick the id by the same rule as the versionsStr projection above, otherwise
                // the property lookup misses and the linked object gets no Location.
                int obj2Id = linkedObject.PassedVersions == 1 && int.TryParse(linkedObject.IdVersions, out var ver) ? ver : linkedObject.LinkedVersionId;
                // A missing entry gives null, and ConvertDto then sets ExternalId to an empty
                // string.
                var obj2Info = propObjects.GetValueOrDefault(obj2Id);
                // Each description is built on the thread pool from the queried object and a
                // TechObject created from the row and its LinkId; CreateDynamicLinkDescription
                // swaps the two ends for ascending rows.
                tasks.Add(Task.Run(() => CreateDynamicLinkDescription(obj1, new TechObject(ConvertDto(obj2Id, linkedObject, obj2Info?.Location), linkedObject.LinkId, Repository), linkedObject)));
            }
            await Task.WhenAll(tasks);
            // Results keep the order of the rows that passed the filter, because the tasks are
            // read back in the order they were added.
            return tasks.Select(task => task.Result).ToList();
        }
        //--------------------------------------------------------------------------------
        public async Task<IReadOnlyList<ITechObjectsDynamicLink>> GetDynamicLinks(IEnumerable<ITechObject> techObjects, IEnumerable<string> linkNames, IEnumerable<string> typeNames, TechObjectsTypesLinkDirection direction, CancellationToken cancellationToken)
        {
            // Runs the single-object overload for each object, with at most Globals.BatchSize
            // lookups in flight.
            var tasks = new List<Task<IReadOnlyList<ITechObjectsDynamicLink>>>();
            var semaphore = new SemaphoreSlim(Globals.BatchSize, Globals.BatchSize);
            foreach (var obj in techObjects)
            {
                // A slot is taken before each task starts, so the loop itself waits once BatchSize
                // lookups are running.
                await semaphore.WaitAsync();
                // The continuation frees the slot whether the lookup succeeded or failed, then
                // reads t.Result, which rethrows a failure wrapped in AggregateException so that
                // the WhenAll below fails.
                tasks.Add(Task.Run(async () => await GetDynamicLinks(obj, linkNames, typeNames, direction, cancellationToken)).ContinueWith(t => { semaphore.Release(); return t.Result; }));
            }
            await Task.WhenAll(tasks);
            // Per-object lists are flattened in input order; a null list counts as empty.
            return tasks.SelectMany(task => task.Result ?? new List<ITechObjectsDynamicLink>()).ToList();
        }
        //--------------------------------------------------------------------------------
        //----- Dynamic --------------------------------------------------------------------
        //--------------------------------------------------------------------------------
        public async Task<IReadOnlyList<ITechObjectsDynamicLink>> GetObjectsDynamicLinks(ITechObject object1, ITechObject object2, TechObjectsTypesLinkDirection direction, CancellationToken cancellationToken)
        {
            // Returns an empty list when either end is null.
            var result = new List<TechObjectsDynamicLink>();
            if (object1 == null || object2 == null)
            {
                return result;
            }
            // All links of object1 in the direction are fetched with no name filter and then
            // matched against object2 locally.
            var linkedObjectsRequest = await CreateLoodsmanRequest(object1, null, direction);
            var linkedObjects = (await Repository.LoodsmanClient.Effectivity.GetDynamicLinkedObjectsAsync(linkedObjectsRequest, cancellationToken)).ToList();
            var tasks = new List<Task<TechObjectsDynamicLink>>();
            foreach (var linkedObject in linkedObjects)
            {
                // IdVersions is read as a comma-separated list; non-numeric parts are dropped.
                var versionIds = ConvertVersionIds(linkedObject.IdVersions);
                // A row matches when its MainID or one of its listed version ids equals
                // object2.Id, so object2 can be given either by that id or by one of the row's
                // versions.
                if (linkedObject.MainID == object2.Id || versionIds.Contains(object2.Id))
                {
                    // object2 itself becomes the far end of the link, not a TechObject built from
                    // the row.
                    tasks.Add(Task.Run(() => CreateDynamicLinkDescription(object1, object2, linkedObject)));
                }
            }
            await Task.WhenAll(tasks);
            return tasks.Select(task => task.Result).ToList();
        }
        //--------------------------------------------------------------------------------
        //----- Dynamic --------------------------------------------------------------------
        //--------------------------------------------------------------------------------
        public override async Task<IReadOnlyList<ITechObjectsLink>> Find(List<ITechObject> objects, IEnumerable<string> linkNames, TechObjectsTypesLinkDirection direction, CancellationToken cancellationToken)
        {
            return (await GetDynamicLinks(objects, linkNames, null, direction, cancellationToken)).Where(link => link.DynamicModeStatus.SatisfiesDynamicRule).ToList();
        }
        //--------------------------------------------------------------------------------
        public override async Task<IReadOnlyList<ITechObjectsLink>> Find(ITechObject techObject, string linkName, string linkedObjectsTypeNameFilter, TechObjectsTypesLinkDirection direction, CancellationToken cancellationToken)
        {
            // A null or empty type filter becomes an empty array, which GetDynamicLinks treats as
            // no filter. The link name is always wrapped, so a null linkName becomes a one-element
            // list holding null, which matches no link type name in CreateLoodsmanRequest.
            string[] filter = string.IsNullOrEmpty(linkedObjectsTypeNameFilter) ? [] : [linkedObjectsTypeNameFilter];
            return (await GetDynamicLinks(techObject, [linkName], filter, direction, cancellationToken)).Where(link => link.DynamicModeStatus.SatisfiesDynamicRule).ToList();
        }
        //--------------------------------------------------------------------------------
        public override async Task<bool> Any(ITechObject techObject, string linkName, TechObjectsTypesLinkDirection direction, CancellationToken cancellationToken)
        {
            // A null type filter lets a row of any type count.
            return await Any(techObject, [linkName], null, direction, cancellationToken);
        }
        //--------------------------------------------------------------------------------
        public override async Task<bool> Any(ITechObject techObject, string linkName, TechObjectsTypesLinkDirection direction, string typeName, CancellationToken cancellationToken)
        {
            // A null or empty typeName is ignored by the filter check in Any, so a row of any type
            // then counts.
            return await Any(techObject, [linkName], [typeName], direction, cancellationToken);
        }
        //--------------------------------------------------------------------------------
        public async Task<bool> Any(ITechObject techObject, IEnumerable<string> linkNamesFilter, IEnumerable<string> typeNamesFilter, TechObjectsTypesLinkDirection direction, CancellationToken cancellationToken)
        {
            // Unlike GetDynamicLinks, a null object throws here.
            if (techObject == null)
            {
                throw new ArgumentNullException(nameof(techObject));
            }
            var linkedObjectsRequest = await CreateLoodsmanRequest(techObject, linkNamesFilter, direction);
            var linkedObjects = (await Repository.LoodsmanClient.Effectivity.GetDynamicLinkedObjectsAsync(linkedObjectsRequest, cancellationToken)).ToList();
            // The type filter counts only when it holds at least one non-empty name.
            if (typeNamesFilter == null || !typeNamesFilter.Any(typeName => !string.IsNullOrEmpty(typeName)))
            {
                // Any returned row answers true; unlike the link getters, rows are not checked
                // against SatisfiesDynamicRule.
                return linkedObjects.Any();
            }
            // A row matches when its type, mapped by external id with 0 for unknown types, is an
            // instance of any filter name; empty names in the filter are still passed to
            // IsInstanceOf.
            return linkedObjects.Any(obj => typeNamesFilter.Any(typeName => IsInstanceOf(Repository.Model.ObjectsTypes.GetByExternalId(obj.TypeId)?.Id ?? 0, typeName)));
        }
        //--------------------------------------------------------------------------------
        //----- Dynamic --------------------------------------------------------------------
        //--------------------------------------------------------------------------------
        public async Task<ITechDynamicRulesDescription> GetRules(CancellationToken cancellationToken)
        {
            var result = new TechDataDynamicModeRules();
            var effs = await Repository.LoodsmanClient.Effectivity.GetEffsAsync(cancellationToken);
            // UseFinalProduct is true when any effectivity returned allows a reference to an end
            // product; a null list gives false.
            result.UseFinalProduct = effs != null ? effs.Any(item => item.CanRefEndProduct) : false;
            // Each rule is copied as id and name only, in the order returned.
            var rules = await Repository.LoodsmanClient.Effectivity.GetEffRulesAsync(cancellationToken);
            foreach (var rule in rules)
            {
                result.Rules.Add(new TechDataDynamicModeRule
                {
                    Id = rule.Id,
                    Name = rule.Name
                });
            }
            return result;
        }
        //--------------------------------------------------------------------------------
        public async Task<IReadOnlyList<ITechDataDynamicModeRuleParameter>> GetRuleParameters(int ruleId, CancellationToken cancellationToken)
        {
            var result = new List<TechDataDynamicModeRuleParameter>();
            // Rule parameters and rule components are loaded one after the other; the parameters
            // of each component are then loaded in parallel.
            var ruleParams = await Repository.LoodsmanClient.Effectivity.GetRuleParamsAsync(ruleId, cancellationToken);
            var components = await Repository.LoodsmanClient.Effectivity.GetRuleComponentsAsync(ruleId, cancellationToken);
            // Limits the concurrent component-parameter loads to Globals.BatchSize.
            var semaphore = new SemaphoreSlim(Globals.BatchSize, Globals.BatchSize);
            var tasks = new List<Task>();
            var componentsParams = new List<GetRuleComponentParamsOutputDto>();
            foreach (var component in components)
            {
                // This wait takes the token, so cancellation stops further component loads from
                // being started.
                await semaphore.WaitAsync(cancellationToken);
                tasks.Add(Task.Run(async () =>
                {
                    try
                    {
                        var loadedParams = await Repository.LoodsmanClient.Effectivity.GetRuleComponentParamsAsync(component.Id, cancellationToken);
                        // List<T> is not thread-safe, so concurrent tasks append under a lock; the
                        // final order of componentsParams follows task completion.
                        lock (componentsParams)
                        {
                            componentsParams.AddRange(loadedParams);
                        }
                    }
                    finally
                    {
                        // Released in finally so that a failing load still frees its slot; the
                        // failure surfaces at WhenAll.
                        semaphore.Release();
                    }
                }));
            }
            await Task.WhenAll(tasks);
            // Only quick-change parameters are exposed.
            foreach (var param in ruleParams)
            {
                if (!param.IsQuickChange)
                {
                    continue;
                }
                // A component parameter matches on ParamType, ParamName and ValueType together;
                // when several match, the first in componentsParams is taken, and that order
                // follows task completion.
                var componentParams = componentsParams.FirstOrDefault(item => item.ParamType == param.ParamType && item.ParamName == param.ParamName && item.ValueType == param.ValueType);
                int attrTypeId = 0;
                // An Attribute parameter is resolved to the model's attribute type id by name; an
                // unknown name leaves 0.
                if (param.ParamType == (int)TechDataDynamicModeRuleParameterType.Attribute)
                {
                    attrTypeId = Repository.Model.AttributesTypes.GetByName(param.ParamName)?.Id ?? 0;
                }
                // A parameter is kept when it is a Property or an Attribute found in the model;
                // other types and unknown attributes are dropped, and Property parameters keep Id
                // 0.
                if (param.ParamType == (int)TechDataDynamicModeRuleParameterType.Property || attrTypeId > 0)
                {
                    // For a DateTime parameter with DefaultValueType 1 the default is today's date
                    // in the current culture's short date format ("d"); otherwise the stored
                    // default is used. With no matching component parameter, IsAnyValue is false
                    // (null is not 1) and IsHaveValue is true (null is not true).
                    result.Add(new TechDataDynamicModeRuleParameter
                    {
                        Id = attrTypeId,
                        Type = (TechDataDynamicModeRuleParameterType)param.ParamType,
                        DefaultValue = param.ValueType == (int)ComplexValueType.DateTime && param.DefaultValueType == 1 ? DateTime.Now.ToString("d") : param.DefaultValue,
                        IsAnyValue = componentParams?.IsAnyValue == 1,
                        IsHaveValue = componentParams?.IsNoValue != true
                    });
                }
            }
            return result;
        }
        //--------------------------------------------------------------------------------
        public async Task<ITechObjectDynamicModeStatus> GetObjectDynamicStatus(string typeName, string keyAttributeName, CancellationToken cancellationToken)
        {
            var result = new TechObjectDynamicModeStatus();
            // With empty dynamic mode settings the freshly created status is returned and no
            // server call is made.
            if (Repository.Context.DynamicModeSettings.IsEmpty)
            {
                return result;
            }
            // The check sends the object's key attribute value as Product, together with the
            // current rule, its quick parameter values and the final product as context.
            var inputDto = new CheckObjectByEffRuleInputDto
            {
                Product = keyAttributeName,
                TypeName = typeName,
                RuleId = Repository.Context.DynamicModeSettings.RuleId,
                QuickParamValues = Repository.Context.DynamicModeSettings.Parameters.Select(p => RuleParameterToArray(p)).ToArray(),
                ContextVersionId = Repository.Context.DynamicModeSettings.FinalProductId
            };
            var outputDtos = await Repository.LoodsmanClient.Effectivity.CheckObjectByEffRuleAsync(inputDto);
            // The version ids from the check are resolved in one batch property query, filling
            // VersionIds and Versions in the same order.
            if (outputDtos.Any())
            {
                var ids = outputDtos.Select(item => item.VersionId.ToString());
                var historyObjects = await Repository.LoodsmanClient.ObjectInfo.GetPropObjectsAsync(string.Join(",", ids), 0, cancellationToken);
                result.VersionIds = historyObjects.Select(item => item.IdVersion).ToList();
                result.Versions = historyObjects.Select(item => item.Version).ToList();
            }
            // The object satisfies the rule only when exactly one version resolves; none, or two
            // and more, give false.
            result.SatisfiesDynamicRule = result.VersionIds.Count == 1;
            return result;
        }
        //--------------------------------------------------------------------------------
        //----- Dynamic --------------------------------------------------------------------
        //--------------------------------------------------------------------------------
        private object RuleParameterToArray(TechDataDynamicModeParameter parameter)
        {
            // Packs one quick parameter into a positional array: type code, attribute name, value,
            // and 1 or 0 for AllowAnyValue. Non-attribute parameters keep an empty name, so a
            // Property parameter with value "X" that allows any value becomes {type code, "", "X",
            // 1}. An attribute id not found in the model throws.
            var result = string.Empty;
            if (parameter.Type == TechDataDynamicModeRuleParameterType.Attribute)
            {
                result = Repository.Model.AttributesTypes.GetById(parameter.Id)?.Name;
                if (string.IsNullOrEmpty(result))
                {
                    throw new TechDataRepositoryException(Resources.EffectivityParameterNotFound);
                }
            }
            return new object[] { (int)parameter.Type, result, parameter.Value, (parameter.AllowAnyValue) ? 1 : 0 };
        }
        //--------------------------------------------------------------------------------
        private TechObjectDto ConvertDto(int objId, GetDynamicLinkedObjectsOutputDto from, string location)
        {
            // Model type and state are looked up by external id, giving 0 when unknown; Name and
            // DisplayName both take Product, FamilyId takes MainID, and ExternalId carries the
            // Location from the property query or an empty string.
            var type = Repository.Model.ObjectsTypes.GetByExternalId(from.TypeId);
            var state = Repository.Model.StatesTypes.FirstOrDefault(item => item.ExternalId == from.IdState);
            return new TechObjectDto
            {
                Id = objId,
                DisplayName = from.Product,
                Name = from.Product,
                TypeId = type?.Id ?? 0,
                StateId = state?.Id ?? 0,
                AccessLevel = from.AccessLevel,
                CheckoutId = from.IdLock,
                Version = from.Versions ?? string.Empty,
                IsReadOnly = GetIsReadOnly(from.IdLock, from.AccessLevel),
                FamilyId = from.MainID,
                ExternalId = location ?? string.Empty
            };
        }
        //--------------------------------------------------------------------------------
        private bool GetIsReadOnly(int checkoutId, int accessLevel)
        {
            // A row is read-only unless the context holds a checkout, the row is unlocked or
            // locked by that same checkout, and the access level reaches FullRights. With context
            // checkout 7, IdLock 0 and FullRights the result is false; with IdLock 9 it is true.
            if (Repository.Context.CheckoutId == 0)
            {
                return true;
            }
            if (checkoutId > 0 && Repository.Context.CheckoutId != checkoutId)
            {
                return true;
            }
            if (accessLevel < (int)TechObjectAccessLevel.FullRights)
            {
                return true;
            }
            return false;
        }
        //--------------------------------------------------------------------------------
        private async Task<GetDynamicLinkedObjectsInputDto> CreateLoodsmanRequest(ITechObject techObject, IEnumerable<string> linkNamesFilter, TechObjectsTypesLinkDirection direction)
        {
            if (techObject == null)
            {
                throw new ArgumentNullException(nameof(techObject));
            }
            // The allowed link types are fetched with CancellationToken.None, so the caller's
            // token does not cancel this call.
            var typeLinks = await Repository.LoodsmanClient.MetadataCustom.GetTypeLinksByTypeIdAsync(techObject.Type.ExternalId, CancellationToken.None);
            // Link types with Direction of 0 or more count as downward and those of 0 or less as
            // upward, so a Direction of 0 lands in both lists. A null or empty linkNamesFilter
            // keeps all names; otherwise only the listed names remain.
            var downLinkNames = typeLinks.Where(link => link.Direction >= 0 && (linkNamesFilter == null || linkNamesFilter.Any() == false || linkNamesFilter != null && linkNamesFilter.Contains(link.Name))).Select(link => link.Name).ToArray();
            var upLinkNames = typeLinks.Where(link => link.Direction <= 0 && (linkNamesFilter == null || linkNamesFilter.Any() == false || linkNamesFilter != null && linkNamesFilter.Contains(link.Name))).Select(link => link.Name).ToArray();
            // ExactStructure is set when no rule is chosen (RuleId 0 or less). Each name list is
            // joined with the U+0001 character, or sent as an empty string when the direction
            // excludes it: Down sends only down types, Up only up types, and any other value sends
            // both. Building QuickParamValues throws if an attribute parameter is unknown.
            var result = new GetDynamicLinkedObjectsInputDto
            {
                Mode = 0,
                Path = new List<int>(),
                ExactStructure = Repository.Context.DynamicModeSettings.RuleId <= 0,
                RuleId = Repository.Context.DynamicModeSettings.RuleId,
                QuickParamValues = Repository.Context.DynamicModeSettings.Parameters.Select(p => RuleParameterToArray(p)).ToList(),
                VersionId = techObject.Id,
                FixedContextId = 0,
                FinalProductId = Repository.Context.DynamicModeSettings.FinalProductId,
                VerticalDownLinkTypes = direction != TechObjectsTypesLinkDirection.Up ? string.Join('\u0001', downLinkNames) : string.Empty,
                VerticalUpLinkTypes = direction != TechObjectsTypesLinkDirection.Down ? string.Join('\u0001', upLinkNames) : string.Empty
            };
            return result;
        }
        //--------------------------------------------------------------------------------
        private int[] ConvertVersionIds(string versionIds)
        {
            // Splits on commas, trims and drops empty or non-numeric parts: "12, 15,,x" gives [12,
            // 15]; null or empty input gives an empty array.
            var result = new List<int>();
            if (versionIds != null && versionIds.Any())
            {
                var split = versionIds.Split([","], StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
                foreach (var item in split)
                {
                    if (int.TryParse(item, out var versionId))
                    {
                        result.Add(versionId);
                    }
                }
            }
            return result.ToArray();
        }
        //--------------------------------------------------------------------------------
        private string[] ConvertVersions(string versions)
        {
            // Same splitting as ConvertVersionIds without parsing; null gives an empty array.
            return versions?.Split([","], StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries) ?? [];
        }
        //--------------------------------------------------------------------------------
        private TechObjectsDynamicLink CreateDynamicLinkDescription(ITechObject obj1, ITechObject obj2, GetDynamicLinkedObjectsOutputDto linkedObject)
        {
            if (obj1 == null)
            {
                throw new ArgumentNullException(nameof(obj1));
            }
            if (obj2 == null)
            {
                throw new ArgumentNullException(nameof(obj2));
            }
            if (linkedObject == null)
            {
                throw new ArgumentNullException(nameof(linkedObject));
            }
            // The row's link type must exist in the model, otherwise FailedToGetLink is thrown.
            var linkType = Repository.Model.LinksTypes.GetByExternalId(linkedObject.LinkTypeId) ?? throw new TechDataRepositoryException(Resources.FailedToGetLink);
            // Any non-zero LinkDirection marks an ascending row in which obj2 is the parent; the
            // type-link lookup and the link built below then put obj2 first, so each returned link
            // reads from parent to child.
            var isAscending = linkedObject.LinkDirection != 0;
            // The type link is searched in the Down direction from the parent's type in both
            // branches; when none is found objectsTypesLink stays null.
            var objectsTypesLink = isAscending ? Repository.Model.ObjectsTypesLinks.Find(obj2.Type, obj1.Type, linkType, TechObjectsTypesLinkDirection.Down)?.FirstOrDefault() : Repository.Model.ObjectsTypesLinks.Find(obj1.Type, obj2.Type, linkType, TechObjectsTypesLinkDirection.Down)?.FirstOrDefault();
            // The row's version ids and version names are parsed separately, so their two lists
            // are not checked to be of equal length.
            var versionIds = ConvertVersionIds(linkedObject.IdVersions);
            var versionNames = ConvertVersions(linkedObject.Versions);
            if (isAscending)
            {
                return new TechObjectsDynamicLink(linkedObject.LinkId, obj2, obj1, objectsTypesLink, false, null, versionIds, versionNames, Repository);
            }
            return new TechObjectsDynamicLink(linkedObject.LinkId, obj1, obj2, objectsTypesLink, false, null, versionIds, versionNames, Repository);
        }
        //--------------------------------------------------------------------------------
        async Task<IReadOnlyList<ITechObjectsDynamicLink>> ITechObjectsDynamicLinksSource.GetDynamicLinks(ITechObject techObject, IEnumerable<string> linkNames, IEnumerable<string> typeNames, TechObjectsTypesLinkDirection direction, CancellationToken cancellationToken)
        {
            // Forwards to the public overload, so calls through the interface behave the same as
            // direct calls.
            return await GetDynamicLinks(techObject, linkNames, typeNames, direction, cancellationToken);
        }
        //--------------------------------------------------------------------------------
        async Task<IReadOnlyList<ITechObjectsDynamicLink>> ITechObjectsDynamicLinksSource.GetDynamicLinks(IEnumerable<ITechObject> techObjects, IEnumerable<string> linkNames, IEnumerable<string> typeNames, TechObjectsTypesLinkDirection direction, CancellationToken cancellationToken)
        {
            return await GetDynamicLinks(techObjects, linkNames, typeNames, direction, cancellationToken);
        }
        //--------------------------------------------------------------------------------
        async Task<IReadOnlyList<ITechObjectsDynamicLink>> ITechObjectsDynamicLinksSource.GetObjectsDynamicLinks(ITechObject object1, ITechObject object2, TechObjectsTypesLinkDirection direction, CancellationToken cancellationToken)
        {
            return await GetObjectsDynamicLinks(object1, object2, direction, cancellationToken);
        }
        //--------------------------------------------------------------------------------
        async Task<bool> ITechObjectsDynamicLinksSource.Any(ITechObject techObject, string[] linkNameFilter, string[] typeNameFilter, TechObjectsTypesLinkDirection direction, CancellationToken cancellationToken)
        {
            // The interface's string arrays are passed to the public overload's IEnumerable
            // parameters unchanged.
            return await Any(techObject, linkNameFilter, typeNameFilter, direction, cancellationToken);
        }
        //--------------------------------------------------------------------------------
        async Task<ITechDynamicRulesDescription> ITechObjectsDynamicLinksSource.GetRules(CancellationToken cancellationToken)
        {
            return await GetRules(cancellationToken);
        }
        //--------------------------------------------------------------------------------
        async Task<IReadOnlyList<ITechDataDynamicModeRuleParameter>> ITechObjectsDynamicLinksSource.GetRuleParameters(int ruleId, CancellationToken cancellationToken)
        {
            return await GetRuleParameters(ruleId, cancellationToken);
        }
        //--------------------------------------------------------------------------------
        async Task<ITechObjectDynamicModeStatus> ITechObjectsDynamicLinksSource.GetObjectDynamicStatus(string typeName, string keyAttributeName, CancellationToken cancellationToken)
        {
            return await GetObjectDynamicStatus(typeName, keyAttributeName, cancellationToken);
        }
    }
}
