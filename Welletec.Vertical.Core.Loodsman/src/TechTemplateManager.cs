/*
 * Manages technology templates in a Loodsman-backed repository: it links prototype technologies to
 * their variative copies, finds the original object behind a variative one, and finds which
 * objects and links changed from an original. Reads go through the repository's model, object and
 * link services, and the Loodsman client. CreateVariativeTechnology builds a variant as a series
 * of steps. It names the variant, links it to the part and to the prototype, and copies the
 * prototype's outgoing links in parallel. It then copies the change groups and records where the
 * variant came from. If any step fails, it tries to delete what it created. Parallel steps are
 * capped by a SemaphoreSlim sized to Globals.BatchSize.
 */
using System.Collections.Concurrent;

namespace Welletec.Vertical.Core.Loodsman;

using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Welletec.Common;
using Welletec.Vertical.Loodsman;
using System.Text.Json;

internal partial class TechTemplateManager : ITechTemplateManager
{
    #region static and constants
    
    private const string VARIATIVE_CUSTOMDATA_ID = "{0DA035AB-3C03-481C-A1C9-5512F452E555}";
    private const string VARIATIVE_LINK_CUSTOMDATA_ID = "{ED4C539E-3604-416B-A557-E28A47B03B58}";

    #endregion

    #region fields and constructors

    /// <summary>
    /// Single source for the model (link, attribute and object types, constants), object and link
    /// storage, and the Loodsman client used by every method here.
    /// </summary>
    private readonly TechDataRepository _Repository;
    
    /// <summary>
    /// Fields marked TechConstant start as empty strings; the constructor hands this instance to
    /// the model's constants so they receive their configured names before any method runs.
    /// </summary>
    [TechConstant]
    private readonly string _COMMON_TECHNOLOGY_TYPE = string.Empty;

    [TechConstant]
    private readonly string _COMMON_TECHNOLOGY_PRODUCT_LINK_TYPE = string.Empty;

    [TechConstant]
    private readonly string _PROTOTYPE_VARIATIVE_LINK_TYPE = string.Empty;
    
    [TechConstant]
    private readonly string _PROTOTYPE_ORIGINAL_LINK_ATTR = string.Empty;

    [TechConstant]
    private readonly string _POSITION_CONTROL_LINK_ATTR = string.Empty;

    [TechConstant]
    private readonly string _LINK_OPER_LINK_TYPE = string.Empty;
    
    [TechConstant]
    private readonly string _LINK_OPER_TYPES = string.Empty;

    [TechConstant]
    private readonly string _TEMPLATE_OPER_LINK_TYPE = string.Empty;
    
    [TechConstant]
    private readonly string _COMMON_OPERATION_TYPE = string.Empty;

    public TechTemplateManager(TechDataRepository repository)
    {
        _Repository = repository;
        // Must run after _Repository is assigned, because the fill reads the repository's model.
        _Repository.Model.Constants.FillConstantFieldsValues(this);
    }

    #endregion

    #region Basic methods

    public async Task<TechObjectTemplatedStates> GetObjectTemplatedState(ITechObjectsLink link, CancellationToken cancellationToken)
    {
        // Delegates to the batch lookup with a one-item list; a link missing from the returned map
        // is reported as None.
        return (await GetObjectsTemplatedStates(new List<ITechObjectsLink> { link }, cancellationToken)).TryGetValue(link.Id, out var state) ? state : TechObjectTemplatedStates.None;
    }

    public async Task<ITechObject?> GetPrototypeTechnology(ITechObject variativeTechnology, CancellationToken cancellationToken)
    {
        // Searches in both directions and takes the first matching link; the prototype is that
        // link's Object1, reloaded by id so the full object is returned. No link gives null.
        var link = (await variativeTechnology.Links.Find(_PROTOTYPE_VARIATIVE_LINK_TYPE, TechObjectsTypesLinkDirection.Twoway, cancellationToken))?.FirstOrDefault();

        return link == null ? null : await _Repository.Objects.GetById(link.Object1.Id, cancellationToken);
    }

    public async Task<List<ITechObject>> GetVariativeTechnologies(ITechObject prototypeTechnology, CancellationToken cancellationToken)
    {
        // Only outgoing links are read, so each Object2 is a variant of this prototype; a null
        // search result becomes an empty list.
        var links = await prototypeTechnology.Links.Find(_PROTOTYPE_VARIATIVE_LINK_TYPE, TechObjectsTypesLinkDirection.FromObject1ToObject2, cancellationToken);
        return links?.Select(item => item.Object2).ToList() ?? new List<ITechObject>();
    }

    public async Task<bool> HasVariativeTechnologies(ITechObject prototypeTechnology, CancellationToken cancellationToken)
    {
        return await prototypeTechnology.Links.Any(_PROTOTYPE_VARIATIVE_LINK_TYPE, TechObjectsTypesLinkDirection.FromObject1ToObject2, cancellationToken);
    }

    public async Task<ITechObject?> GetOriginalObject(ITechObject variativeObj, CancellationToken cancellationToken)
    {
        // Single-object wrapper over the batch lookup; an object that resolves to nothing yields
        // null.
        var result = await GetOriginalObjects(new List<ITechObject> { variativeObj }, cancellationToken);

        if (result != null && result.TryGetValue(variativeObj.Id, out var originalObject))
        {
            return originalObject;
        }

        return null;
    }

    public async Task<Dictionary<int, ITechObject>> GetOriginalObjects(IReadOnlyList<ITechObject> variativeObjects, CancellationToken cancellationToken)
    {
        // Maps each input object id to its original object; objects with no resolvable original
        // are left out of the map.
        var result = new Dictionary<int, ITechObject>();

        // Внешние объекты являются исходными сами для себя
        foreach (var o in variativeObjects.Where(IsExternal).Distinct())
        {
            result.Add(o.Id, o);
        }

        // Для внутренних объектов будут выполнены запросы для получения и исходного объекта и его состояния
        if (variativeObjects.Count == result.Count)
        {
            // Early exit when every input was external and nothing remains to query, e.g. three
            // distinct external objects give three entries.
            return result;
        }

        // Only distinct internal ids are sent, so each object's variative data is requested once.
        var customDatas = await GetDictionaryObjectsVariativeData(variativeObjects.Where(item => !IsExternal(item)).Distinct().Select(item => item.Id).ToList(), cancellationToken);

        // Если для объекта состояние не установлено, то этот объект и будет исходным
        foreach (var data in customDatas)
        {
            if (data.Value.TemplatedState == TechObjectTemplatedStates.None)
            {
                var variativeObject = variativeObjects.FirstOrDefault(item => item.Id == data.Key);
                if (variativeObject != null)
                {
                    result.Add(data.Key, variativeObject);
                }
            }
        }

        // Если все объекты найдены, то не нужно получать прототипы
        if (customDatas.All(item => item.Value.TemplatedState == TechObjectTemplatedStates.None))
        {
            return result;
        }
        
        // Поск прототипов, зная их id проще будет определить какие объекты относятся к прототипам
        var objects = await _Repository.Objects.GetByIds(customDatas.Where(item => item.Value.TemplatedState != TechObjectTemplatedStates.None).Distinct().Select(item => item.Value.OriginalObjectId).ToList(), cancellationToken);

        if (objects == null)
        {
            // If the load returns null, the objects resolved so far are returned without their
            // prototypes.
            return result;
        }

        foreach (var obj in objects)
        {
            // Several variants may share one original: ids 5 and 6 both pointing at 10 each map to
            // object 10. TryAdd keeps any entry already present for a key.
            var keys = customDatas.Where(item => item.Value.TemplatedState != TechObjectTemplatedStates.None && item.Value.OriginalObjectId == obj.Id).Select(item => item.Key);

            foreach (var key in keys)
            {
                result.TryAdd(key, obj);
            }
        }
        
        return result;
    }

    
    public async Task<IReadOnlyList<ITechObject>> GetChangedObjects(ITechObject originalObj, CancellationToken cancellationToken)
    {
        var variativeData = await GetObjectsVariativeData(new List<int> { originalObj.Id }, cancellationToken);

        // Reads the first entry of the returned list, so the lookup is expected to return data for
        // the original object.
        var customData = variativeData[0];

        // Waiting before each Task.Run caps pending lookups at Globals.BatchSize; every
        // continuation releases one slot whether its task succeeded or failed.
        var semaphore = new SemaphoreSlim(Globals.BatchSize, Globals.BatchSize);

        // Создание list'а с задачами (tasks) для параллельного запуска нескольких задач и независимого выполнения поиска объектов
        var tasks = new List<Task<int?>>();
        // Each variant recorded by name is resolved to one object id by asking for objects of the
        // original's type with that name.
        foreach (var variantObject in customData.VariativeObjects)
        {
            await semaphore.WaitAsync();

            tasks.Add(
                Task.Run(async () =>
                {
                    // Получается id всех объектов, удовлетворяющих условию выбора по имени и классу модели
                    var info = await _Repository.LoodsmanClient.ObjectInfo.CheckUniqueNameAsync(originalObj.Type.Name, variantObject.Value, cancellationToken);
                    // When several versions match, the lowest IdVersion is chosen; no match gives
                    // null, which is filtered out below.
                    var item = info?.OrderBy(ver => ver.IdVersion).FirstOrDefault();

                    return item?.IdVersion;
                }, cancellationToken)
                .ContinueWith(t =>
                {
                    semaphore.Release();

                    // Reading Result rethrows a failed lookup, wrapped in an AggregateException,
                    // so the failure surfaces through WhenAll.
                    return t.Result;
                })
            );
        }
        
        // Variants recorded by family go through the same throttle but are resolved through
        // ByMainAsync, taking the lowest Id.
        foreach (var variantObject in customData.VariativeObjectsFamilies)
        {
            await semaphore.WaitAsync();

            tasks.Add(
                Task.Run(async () =>
                {
                    // Получается id всех объектов заданного family id и у которых out_of_date = 0
                    var info = await _Repository.LoodsmanClient.ObjectInfo.ByMainAsync(variantObject.Value, cancellationToken);
                    var item = info?.OrderBy(ver => ver.Id).FirstOrDefault();

                    return item?.Id;
                }, cancellationToken)
                .ContinueWith(t =>
                {
                    semaphore.Release();

                    return t.Result;
                })
            );
        }
        
        // Ожидание выполнения всех задач
        await Task.WhenAll(tasks);

        // Only lookups that found an object contribute ids; if none did, an empty list is returned
        // without a repository call.
        var ids = tasks.Where(t => t.Result.HasValue).Select(t => t.Result!.Value).ToList();

        // Поиск объектов по id
        return ids.Count > 0 ? await _Repository.Objects.GetByIds(ids, cancellationToken) : new List<ITechObject>();
    }

    public async Task<IReadOnlyList<int>> GetChangedExternalObjectsLinksId(ITechObjectsLink originalLink, CancellationToken cancellationToken)
    {
        var links = new List<int>();
        
        // Without this attribute type in the model no link can be matched to the original, so an
        // empty list is returned.
        var attributeType = _Repository.Model.AttributesTypes.GetByName(_PROTOTYPE_ORIGINAL_LINK_ATTR);
        if (attributeType == null)
        {
            return links;
        }

        // The search starts from objects changed relative to the original link's Object1; no such
        // objects means no links.
        var affectedObjects = await GetChangedObjects(originalLink.Object1, cancellationToken);
        if (!affectedObjects.Any())
        {
            return links;
        }

        var linksIds = new List<int>();
        foreach (var variativeData in await GetObjectsVariativeData(affectedObjects.Select(item => item.Id).ToList(), cancellationToken))
        {
            // Collects child link ids whose external state is VariativeChild across all changed
            // objects.
            var ids = variativeData.ExternalChildrenStates
                         .Where(item => item.Value == TechObjectTemplatedStates.VariativeChild)
                         .Select(item => item.Key);

            if (ids.Any())
            {
                linksIds.AddRange(ids);
            }
        }

        // The attribute read below receives no link ids of its own; they reach the client only
        // through this comma-joined load, so these two calls must stay in this order.
        await _Repository.LoodsmanClient.ObjectInfo.LoadIdsAsync(new LoadsIdsInputDto() { Ids = string.Join(",", linksIds), Mode = (int)Internals.EObjectsType.LINKS }, cancellationToken);

        var dto = await _Repository.LoodsmanClient.ObjectInfo.GetAttributesValuesGETAsync(attributeType.ExternalId.ToString(), (int)Internals.EObjectsType.LINKS, 0, cancellationToken);

        // Keeps links whose attribute value equals the original link id as text, e.g. "42" for
        // link 42, and returns their IdLink values; a null response gives an empty list.
        return dto?.Where(item => item is not null && item.Value == originalLink.Id.ToString()).Select(item => item.IdLink).ToList() ?? links;
    }
    
    public async Task<ITechObject> CreateVariativeTechnology(ITechObject prototypeTechnology, ITechObject dse, CancellationToken cancellationToken)
    {
        // A prototype "T100" and part "Shaft" give the name "T100-Shaft"; an object of that type
        // and name must not already exist.
        var variativeTechnologyName = prototypeTechnology.Name + "-" + dse.Name;

        if (await _Repository.Objects.Exists(prototypeTechnology.Type, variativeTechnologyName, cancellationToken))
        {
            throw new InvalidOperationException($"{variativeTechnologyName}\n{Resources.SimilarObjectAlreadyExistsInDatabase}");
        }

        var dseLinkType = _Repository.Model.LinksTypes.GetByName(_COMMON_TECHNOLOGY_PRODUCT_LINK_TYPE);
        if (dseLinkType == null)
        {
            throw new InvalidOperationException(string.Format(Resources.LinkIsMissingOrNotConfiguredInModel, _COMMON_TECHNOLOGY_PRODUCT_LINK_TYPE));
        }

        var variantLinkType = _Repository.Model.LinksTypes.GetByName(_PROTOTYPE_VARIATIVE_LINK_TYPE);
        if (variantLinkType == null)
        {
            throw new InvalidOperationException(string.Format(Resources.LinkIsMissingOrNotConfiguredInModel, _PROTOTYPE_VARIATIVE_LINK_TYPE));
        }
        
        // The model must allow the prototype-to-variant link between two objects of the
        // prototype's type, or creating that link later would fail.
        if (_Repository.Model.ObjectsTypesLinks.Find(prototypeTechnology.Type.Id, prototypeTechnology.Type.Id, variantLinkType.Id, TechObjectsTypesLinkDirection.FromObject1ToObject2).Count == 0)
        {
            throw new InvalidOperationException(string.Format(Resources.LinkIsMissingOrNotConfiguredInModel, _PROTOTYPE_VARIATIVE_LINK_TYPE));
        }

        var technologyType = _Repository.Model.ObjectsTypes.FirstOrDefault(item => item.Name == _COMMON_TECHNOLOGY_TYPE);

        // Declared outside the try so the catch block can delete a partly built variant and name
        // it in the error.
        ITechObject? variant = null;

        var changeGroupsIds = new List<int>();

        try
        {
            // Создание объекта
            variant = await _Repository.Objects.Create(prototypeTechnology.Type, variativeTechnologyName, cancellationToken);

            // Создание связи с изделием
            var dseLink = await variant.Links.Create(dse, dseLinkType, cancellationToken);

            // For an external part the state is set on the new link's children; for an internal
            // part it is set on the part itself.
            if (IsExternal(dse))
            {
                await SetTemplatedStateChildren(dseLink, TechObjectTemplatedStates.ParentCreatedByVariativeChild, cancellationToken);
            }
            else
            {
                await UpdateObjectTemplatedState(dse, TechObjectTemplatedStates.ParentCreatedByVariativeChild, cancellationToken);
            }

            // Создание связи с прототипом
            await prototypeTechnology.Links.Create(variant, variantLinkType, cancellationToken);

            // Копирование связей прототипа
            var links = await prototypeTechnology.Links.GetAllByDirection(TechObjectsTypesLinkDirection.FromObject1ToObject2, cancellationToken);

            var variativeLinks = new List<ITechObjectsLink>();

            // Создание list'а с задачами (tasks) для параллельного запуска нескольких задач и независимого выполнения создания копии связи
            var tasks = new List<Task>();
            
            var semaphore = new SemaphoreSlim(Globals.BatchSize, Globals.BatchSize);

            foreach (var child in links)
            {
                await semaphore.WaitAsync();

                tasks.Add(
                    Task.Run(async () =>
                    {
                        // Связь с технологией не копируется, если эта технология уже связана с прототипом или вариантом
                        var result = true;
                        // A link to another technology is skipped if that technology already takes
                        // part in a prototype-variant link in either direction.
                        if (child.Object2.Type.IsDerivedFrom(technologyType))
                        {
                            result = !await child.Object2.Links.Any(_PROTOTYPE_VARIATIVE_LINK_TYPE, TechObjectsTypesLinkDirection.Twoway, cancellationToken);
                        }

                        if (result)
                        {
                            // Создание копии связи
                            var variativeLink = await _Repository.ObjectsLinks.CreateCopy(child, variant, child.Object2, cancellationToken);

                            if (variativeLink != null)
                            {
                                await SetTemplatedStateChildren(variativeLink, TechObjectTemplatedStates.None, cancellationToken);

                                await SetObjectsLinkVariativeData(variativeLink, new TechObjectsLinkVariativeData(new TechObjectsLinkVariativeDataDto { OriginalLinkId = child.Id }), cancellationToken);

                                // Tasks run in parallel, so the shared list is guarded by a lock.
                                lock (variativeLinks)
                                {
                                    variativeLinks.Add(variativeLink);
                                }
                            }
                        }
                    }, cancellationToken)
                    .ContinueWith(t =>
                    {
                        semaphore.Release();
                        // Rethrows a failed copy so WhenAll, and then the catch block, see the
                        // error.
                        t.GetAwaiter().GetResult();
                    })
                );
            }
            
            // Ожидание выполнения всех задач
            await Task.WhenAll(tasks);

            // Копирование настроек конфигурации
            changeGroupsIds = await CopyChangeGroups(prototypeTechnology, variant.Id, variativeLinks, cancellationToken);

            // Установка состояния для объекта
            await SetOriginalObjectData(variant, -1, prototypeTechnology, cancellationToken);
        }
        catch (Exception ex)
        {
            // Созданные объекты должны будут удалены в случае ошибки 
            if (variant != null)
            {
                // Cleanup deletes the variant and then the change groups created for it. The list
                // stays empty unless CopyChangeGroups has returned. Any cleanup error is ignored,
                // so the original error is still the one reported.
                try
                {
                    await _Repository.Objects.DeleteByIds(new[] { variant.Id }, cancellationToken);

                    // Создание list'а с задачами (tasks) для параллельного запуска нескольких задач и независимого выполнения удаления варианта
                    var tasks = new List<Task>();

                    var semaphore = new SemaphoreSlim(Globals.BatchSize, Globals.BatchSize);

                    foreach (var changeGroupId in changeGroupsIds)
                    {
                        await semaphore.WaitAsync();
                        
                        tasks.Add(
                            Task.Run(async () =>
                            {
                                await _Repository.LoodsmanClient.ObjectConfiguration.DelConfigVariantAsync(new(){ ItemId = changeGroupId, ObjectConfigurationPassToParameterTypes = 1 }, cancellationToken);
                            }, cancellationToken)
                            .ContinueWith(_ =>
                            {
                                return semaphore.Release();
                            })
                        );
                    }
                }
                catch { }
            }

            var message = ex.Message;
            if (ex is LoodsmanClientException ex2)
            {
                // Client errors carry a JSON response body; its "title" property is used as the
                // message, and the raw response is used when that title is a JSON null.
                var json = JsonDocument.Parse(ex2.Response).RootElement;
                json = json.GetProperty("title");
                message = json.GetString() ?? ex2.Response;

            }

            // The message is prefixed with the variant's name, or the part's name if the variant
            // was never created.
            throw new InvalidOperationException($"{variant?.Name ?? dse.Name}\n{message}");
        }

        return variant;
    }

    #endregion
}
