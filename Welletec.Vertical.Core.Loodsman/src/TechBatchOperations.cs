/*
 * Runs bulk operations over links between technology objects, reading from and writing to the
 * Loodsman server through the shared repository. Attribute reads send the link or object ids in a
 * LoadIdsAsync call and then fetch the values for the wanted attribute types. Writes send every
 * value in one UpLinksAttrValuesAsync call and then set display text for long and binary values.
 * RenumerateLinks combines these: it prefetches values, computes new ones in parallel tasks capped
 * by a semaphore, and writes them in one batch. The other methods filter and sort links, maintain
 * control steps for controlled parameters, and expose the private helpers through explicit
 * interface members.
 */
using System.Collections.Concurrent;
using System.Globalization;
using System.Text;
using Welletec.ComplexValues;
using Welletec.Vertical;
using Welletec.Vertical.Core.DataTransferObjects;
using Welletec.Vertical.Core.Extensions;
using Welletec.Vertical.Core.Loodsman.Internals;
using Welletec.Vertical.Loodsman;
using ComplexValueFactory = Welletec.Vertical.Core.Loodsman.Internals.ComplexValueFactory;

namespace Welletec.Vertical.Core.Loodsman;

/// <summary>
/// Works only through the repository passed to the constructor, plus the name fields that the
/// constructor hands to the model's constants for filling.
/// </summary>
internal class TechBatchOperations : ITechBatchOperations
{
    /// <summary>
    /// Single access point for the model, the current context, the object and link collections and
    /// the Loodsman client; every method here goes through it.
    /// </summary>
    private readonly TechDataRepository _Repository;

    /// <summary>
    /// These fields start as empty strings and are passed, together with this instance, to the
    /// model constants in the constructor. Every later comparison by type, attribute or link type
    /// name uses whatever they hold after that call.
    /// </summary>
    [TechConstant] private readonly string _COMMON_TECHNOLOGY_TYPE = string.Empty;
    [TechConstant] private readonly string _COMMON_OPERATION_TYPE = string.Empty;
    [TechConstant] private readonly string _COMMON_PARAMETR_TYPE = string.Empty;

    /// <summary>
    /// Used only by UpdateControlledParameters to name the control step type, the controlled flag
    /// attribute and the link that attaches a step to its operation.
    /// </summary>
    [TechConstant] private readonly string _CONTROL_PARAM_TECH_CONTROL_STEP_TYPE = string.Empty;
    [TechConstant] private readonly string _CONTROL_PARAM_CONTROLLED_PARAMETR_ATTR = string.Empty;
    [TechConstant] private readonly string _CONTROL_PARAM_CONSISTS_OF_LINK_TYPE = string.Empty;

    /// <summary>
    /// Link type name between an object and a parameter, used both to find parameter links and to
    /// create new ones.
    /// </summary>
    [TechConstant] private readonly string _COMMON_OBJECT_PARAMETR_LINK_TYPE = string.Empty;

    [TechConstant] private readonly string _COMMON_STEP_TEXT_PARAM_ATTR = string.Empty;

    /// <summary>
    /// Name of the link attribute that holds an operation's position. SortLinks,
    /// CheckExistsOperationsOrder and GetPreviousLinks all read it.
    /// </summary>
    [TechConstant] private readonly string _POSITION_CONTROL_LINK_ATTR = string.Empty;

    /// <summary>
    /// Link type that RenumerateLinks looks for below an operation to decide whether the lock
    /// marker on an attribute applies.
    /// </summary>
    [TechConstant] private readonly string _TEMPLATE_OPER_LINK_TYPE = string.Empty;

    #region Initialize
    /// <summary>
    /// Needs a repository whose Model.Constants is available, because it is used straight away.
    /// </summary>
    public TechBatchOperations(TechDataRepository repository)
    {
        _Repository = repository;

        // Must run after _Repository is assigned, since it reads the constants through it. It runs
        // before any method can read the name fields.
        _Repository.Model.Constants.FillConstantFieldsValues(this);
    }

    #endregion

    #region Static methods

    /// <summary>Проверяет корректность иерархии массива связей upResult.</summary>
    /// <param name="links">Массив связей.</param>
    /// <param name="direct">Признак проверки в прямом порядке.</param>
    /// <returns>True, если иерархия корректна, иначе False.</returns>
    public static bool IsHierarchyValid(IReadOnlyList<ITechObjectsLink> links, bool direct)
    {
        // A null list, an empty list or a single link returns true, because there is no adjacent
        // pair to compare.
        if (links == null || links.Count <= 1)
        {
            return true; // Пустой массив или один элемент всегда считается корректным
        }

        // Compares each adjacent pair. Direct order: in [A→B, B→C] the first link's Object2 (B)
        // equals the second's Object1 (B), so the list is valid. Reverse order: [B→C, A→B] is
        // valid because Object1 of the first (B) equals Object2 of the second (B). One mismatching
        // pair returns false at once.
        for (int i = 0; i < links.Count - 1; i++)
        {
            var currentLink = links[i];
            var nextLink = links[i + 1];

            if (direct)
            {
                // Проверяем связь в прямом порядке
                if (currentLink.Object2.Id != nextLink.Object1.Id)
                    return false;
            }
            else
            {
                // Проверяем связь в обратном порядке
                if (currentLink.Object1.Id != nextLink.Object2.Id)
                    return false;
            }
        }

        return true;
    }

    #endregion

    /// <summary>Нумерует связи в объекте.</summary>
    /// <param name="links">Просчитываемые связи.</param>
    /// <param name="cancellationToken">Токен для отмены выполнения операции.</param>
    /// <exception cref="System.ArgumentNullException">Возникает если параметры не заданы.</exception>
    public async Task RenumerateLinks(IReadOnlyList<ITechObjectsLink> links, IReadOnlyList<ITechNumerator> numerators, CancellationToken cancellationToken)
    {
        // An empty list also throws ArgumentNullException, not ArgumentException.
        if (links == null || links.Count == 0)
        {
            throw new ArgumentNullException(nameof(links));
        }

        if (numerators == null || numerators.Count == 0)
        {
            throw new ArgumentNullException(nameof(numerators));
        }

        // Every link must share Object1 with the first link, so the numbering always runs over the
        // children of one parent.
        if (links.Any(item => item.Object1.Id != links[0].Object1.Id))
        {
            throw new ArgumentException(Resources.AllLinksShouldHaveSameObject1, nameof(links));
        }

        // The root object is taken from the repository context's ObjectId, not from the links, and
        // it decides both the template check and which numerators are enabled.
        var rootObject = await _Repository.Objects.GetById(_Repository.Context.ObjectId, cancellationToken);
        if (rootObject is null)
        {
            throw new ArgumentException(Resources.NotFoundRootObject);
        }

        // This check is switched on only when the root is a technology and its first templated
        // type is AttributesFields. In that case, attributes whose variant option forbids change
        // keep their old value.
        bool isCheckAttributeCanChange = false;
        if (rootObject.IsInstanceOf(_COMMON_TECHNOLOGY_TYPE))
        {
            var templatedType = (await rootObject.Repository.TemplateManager.GetTechnologiesTemplatedTypes([rootObject], cancellationToken)).FirstOrDefault();
            isCheckAttributeCanChange = templatedType == TechTemplatedType.AttributesFields;
        }

        // Only numerators that are both passed in and enabled on the root are applied. Any others
        // passed in are ignored without an error.
        var enabledNumerators = await rootObject.Numerators.GetEnabledNumerators(cancellationToken);
        var enabledNumeratorsSet = new HashSet<int>(enabledNumerators.Select(item => item.Id));

        // Установим значения
        var semaphore = new SemaphoreSlim(Globals.BatchSize, Globals.BatchSize);
        // Keyed by link id and attribute type id, so a later write for the same key replaces an
        // earlier one. A numerator's tasks are all awaited before the next numerator starts, so a
        // later numerator's value wins over an earlier one's.
        var newAttributes = new ConcurrentDictionary<(int linkId, int attributeTypeId), (ITechObjectsLinkAttribute Attribute, ComplexValue newValue)>();
        foreach (var numerator in numerators.Where(item => enabledNumeratorsSet.Contains(item.Id)))
        {
            // Tasks are collected per numerator and awaited at the end of that numerator's
            // iteration.
            var tasks = new List<Task>(links.Count);
            foreach (var parameter in numerator.Parameters)
            {
                // The counter restarts at numerator.Start for each parameter. For example, with
                // Start 1, Step 10 and Length 3, the links get "001", "011", "021" before the
                // script runs.
                var number = numerator.Start;
                ITechObjectsLink? prevLink = null;
                // A link is a target when its Object2 type id, or that type's BaseId, is one of
                // the parameter's child type ids.
                var childrenTypeIdsSet = new HashSet<int>(parameter.Children.Select(item => item.Id));
                var targetTypesLinks = links.Where(item => childrenTypeIdsSet.Contains(item.Object2.Type.Id) ||
                                                                    childrenTypeIdsSet.Contains(item.Object2.Type.BaseId)).ToList();

                // Prefetches the current values of the parameter's attribute for all target links
                // in one server round trip. The per-link lookup inside the task is only a
                // fallback.
                var allAttributes = await GetLinksAttributesValues(targetTypesLinks, [parameter.Attribute], cancellationToken);

                foreach (var link in targetTypesLinks)
                {
                    // An empty LinkTypes collection accepts every link type. Otherwise the link's
                    // link type must be listed.
                    if (!parameter.LinkTypes.Any() || parameter.LinkTypes.Contains(link.ObjectsTypesLink.LinkType))
                    {
                        // Copies are taken because number and prevLink change after the task is
                        // queued. Without them the closures would see later values.
                        var currentNumber = number;
                        var currentPrevLink = prevLink;

                        // Blocks the loop, not the task, when BatchSize tasks are already running.
                        await semaphore.WaitAsync(cancellationToken);
                        tasks.Add(Task.Run(async () =>
                        {
                            // Looks the attribute up in the prefetched list first. If the link has
                            // no such value there, it asks the link itself by attribute name.
                            var attribute = allAttributes.FirstOrDefault(item => item.Link.Id == link.Id);
                            if (attribute is null)
                            {
                                attribute = await link.Attributes.GetByName(parameter.Attribute.Name, cancellationToken);
                            }
                            // A link with no such attribute is skipped. Its number is still
                            // consumed, because the counter advanced when the task was queued.
                            if (attribute is null)
                            {
                                return;
                            }

                            if (isCheckAttributeCanChange && 
                                !attribute.ObjectsTypesLinkAttribute.VariativeTechnologyOptions.Variant.CanChange)
                            {
                                return;
                            }

                            // For an operation that has a templated operation link below it, an
                            // attribute carrying the "ttpOperLinkLock" marker is left unchanged.
                            if (link.Object2.IsInstanceOf(_COMMON_OPERATION_TYPE))
                            {
                                var templatedLink = await link.Object2.Links.Find(_TEMPLATE_OPER_LINK_TYPE, TechObjectsTypesLinkDirection.Down, _COMMON_OPERATION_TYPE, cancellationToken);
                                if (templatedLink.Any())
                                {
                                    if (attribute.ObjectsTypesLinkAttribute.Markers.Contains("ttpOperLinkLock"))
                                    {
                                        return;
                                    }
                                }
                            }

                            // Passes the zero-padded counter to the numerator's script, along with
                            // the numerator, the link and the previous matching link, which is
                            // null for the first link. The script's result becomes the new value.
                            var nextValue = await ExecuteNumeratorScript(numerator, link, currentPrevLink, currentNumber.ToString().PadLeft(numerator.Length, '0'));
                            // Converts the script's string into a value of the attribute's own
                            // type before it is stored for the batch write.
                            var newValue = ComplexValueFactory.Create(attribute.ObjectsTypesLinkAttribute.AttributeType.ValueType, nextValue);
                            newAttributes[(link.Id, attribute.ObjectsTypesLinkAttribute.AttributeType.Id)] = (attribute, newValue);
                        }, cancellationToken)
                        .ContinueWith(_ => { return semaphore.Release(); }));

                        // The counter and the previous link advance when the task is queued, so
                        // numbering follows list order regardless of when each task finishes.
                        number += numerator.Step;
                        prevLink = link;
                    }
                }
            }
            await Task.WhenAll(tasks);
        }
        // Writes all collected values in a single batch after every numerator has finished.
        // Nothing is written if no task produced a value.
        await UpdateLinksAttributes([.. newAttributes.Values], cancellationToken);
    }


    /// <summary>
    /// Each filter string is parsed and applied in turn to the same working list. The private
    /// overload removes the links it matches from that list, so a link is claimed by the first
    /// filter that matches it. Each result pairs the link with the text of its filter.
    /// </summary>
    public List<Tuple<ITechObjectsLink, string>> FilterLinks(IEnumerable<ITechObjectsLink> links, IEnumerable<string> filters)
    {
        var linksList = links.ToList();
        var result = new List<Tuple<ITechObjectsLink, string>>();
        foreach (var filterObj in filters.Select(TechObjectsTreeModelItemFilter.Parse))
        {
            result.AddRange(FilterLinks(linksList, filterObj));
        }
        return result;
    }

    public List<ITechObjectsLink> SortLinks(IReadOnlyList<ITechObjectsLink> links, string? filter, Dictionary<int, int?>? orderDict)
    {
        // With no filter, every link is kept under the empty group key. With a filter, the string
        // is split on ';', and links that match no part are dropped from the result.
        var linkFilterTuples = string.IsNullOrEmpty(filter) ? links.Select(item => (item, string.Empty)).ToList() :
            FilterLinks(links, filter.Split(';')).Select(item => (item.Item1, item.Item2)).ToList();

        // Maps each group key to the index of its first appearance, so groups come out in filter
        // order rather than sorted by key.
        var filterGroupOrder = linkFilterTuples
            .Select((item, index) => new { item.Item2, Index = index })
            .GroupBy(item => item.Item2)
            .ToDictionary(group => group.Key, group => group.Min(item => item.Index));

        // Inside a group, links with a position above zero sort by that value. Null, zero or
        // negative positions go last as int.MaxValue, and ties keep their input order because
        // OrderBy is stable. For example, A:3, B:null, C:1 becomes C, A, B.
        var result = linkFilterTuples
            .Select(item => (linkId: item.Item1, item.Item2,
                Order: orderDict?.TryGetValue(item.Item1.Id, out var order) is true ? order : null))
            .ToList().GroupBy(item => item.Item2).OrderBy(group => filterGroupOrder[group.Key])
            .SelectMany(group => group.OrderBy(item => item.Order is > 0 ? item.Order : int.MaxValue)).Select(item => item.linkId).ToList();
        return result;
    }

    public async Task<List<ITechObjectsLink>> SortLinks(IReadOnlyList<ITechObjectsLink> links, string? filter, CancellationToken cancellationToken)
    {
        // If the model has no attribute type with the position name, the method returns a plain
        // copy of the list, and the filter is not applied either.
        var attr = _Repository.Model.AttributesTypes.GetByName(_POSITION_CONTROL_LINK_ATTR);
        if (attr is not null)
        {
            var attributes = await _Repository.BatchOperations.GetLinksAttributesValues(links, [attr], cancellationToken);
            // Positions that are not IntegerValue map to null, so those links sort after all
            // numbered ones.
            var orderDict = attributes.ToDictionary(item => item.Link.Id, item => (item.Value as IntegerValue)?.Value);
            return _Repository.BatchOperations.SortLinks(links, filter, orderDict);
        }
        else
        {
            return [.. links];
        }
    }

    /// <summary>
    /// Keeps only the links that belong to the current configuration. An empty list is returned as
    /// is, without contacting the server.
    /// </summary>
    public async Task<IReadOnlyList<ITechObjectsLink>> FilterLinksByCurrentConfiguration(IReadOnlyList<ITechObjectsLink> links, CancellationToken cancellationToken)
    {
        if (links.Count == 0)
        {
            return links;
        }

        // When the repository is not using the current configuration, the links are returned
        // unchanged.
        if (await _Repository.ObjectsConfigurations.GetUseCurrentConfiguration(cancellationToken))
        {
            // Reads variants only for the first link's Object1, so the method assumes every link
            // shares that parent.
            var linkVariants = await _Repository.ObjectsConfigurations.GetChangeVariants(links[0].Object1, cancellationToken);
            var allVariantLinkIds = new HashSet<int>(linkVariants.Select(item => item.LinkId));
            // Current variants are those whose group and variant are both in the current
            // configuration. If there are none, the basic variants are used instead.
            var currentVariantLinkIds = new HashSet<int>(linkVariants.Where(item =>
                item.IsGroupInCurrentConf && item.IsVariantInCurrentConf).Select(item => item.LinkId));
            if (!currentVariantLinkIds.Any())
            {
                currentVariantLinkIds = new HashSet<int>(linkVariants.Where(item => item.IsBasic).Select(item => item.LinkId));
            }

            // If even the basic set is empty, nothing is filtered. Otherwise a link is kept when
            // it is in the chosen set or belongs to no variant at all. For example, with variants
            // {5: current, 6: not current}, link 7 with no variant stays, 6 is dropped and 5
            // stays.
            if (currentVariantLinkIds.Count > 0)
            {
                links = links.Where(link => currentVariantLinkIds.Contains(link.Id) || !allVariantLinkIds.Contains(link.Id)).ToList();
            }
        }

        return links;
    }

    /// <summary>
    /// Returns one attribute per server row whose name and link id match the inputs. Links without
    /// a value for a type produce no entry.
    /// </summary>
    public async Task<IReadOnlyList<ITechObjectsLinkAttribute>> GetLinksAttributesValues(
        IReadOnlyList<ITechObjectsLink> links, IReadOnlyList<ITechAttributeType> attributeTypes, CancellationToken cancellationToken)
    {
        // An empty list of links or of types returns an empty list without any server call.
        if (!links.Any() || !attributeTypes.Any())
        {
            return [];
        }

        var ids = string.Join(',', links.Select(item => item.Id));
        var loadIdsDto = new LoadsIdsInputDto
        {
            Ids = ids,
            Mode = (int)EObjectsType.LINKS
        };
        // The link ids reach the server only through this call, since the read below passes only
        // attribute type ids. The load must therefore come first.
        await _Repository.LoodsmanClient.ObjectInfo.LoadIdsAsync(loadIdsDto, cancellationToken);

        var attrTypeIds = string.Join(',', attributeTypes.Select(item => item.ExternalId));
        var attrSources = await _Repository.LoodsmanClient.ObjectInfo.GetAttributesValuesGETAsync(attrTypeIds, (int)EObjectsType.LINKS, 0, cancellationToken);

        var result = new List<ITechObjectsLinkAttribute>();
        // ToDictionary throws if a link id or attribute type name appears twice in the inputs.
        var linkDict = links.ToDictionary(item => item.Id, item => item);
        var attrTypeDict = attributeTypes.ToDictionary(item => item.Name, item => item);

        foreach (var attrSource in attrSources)
        {
            // Rows are matched to types by Name, not by id. Rows for unknown names or links are
            // skipped.
            var attrType = attrTypeDict.GetValueOrDefault(attrSource.Name);
            if (attrType is null) { continue; }

            var link = linkDict.GetValueOrDefault(attrSource.IdLink);
            if (link is null) { continue; }

            var attr = new TechObjectsLinkAttributeDto();
            // Passing false makes text and binary values load by the row's link id instead of an
            // object id.
            var value = await GetAttributeValue(attrType, attrSource, false, cancellationToken);
            attr.Id = attrSource.Id;
            attr.Name = attrSource.Name;
            attr.AttributeTypeId = attrType.Id;
            attr.Value = value.Item1;
            attr.DisplayValue = value.Item2;

            // Each link must be the concrete TechObjectsLink type, or the cast throws.
            result.Add(new TechObjectsLinkAttribute(attr, (TechObjectsLink)link));
        }

        return result;
    }

    /// <summary>
    /// Sends every new value in one call. After that, it sets display text for those that need it,
    /// with the same semaphore cap as RenumerateLinks. An empty list makes no calls.
    /// </summary>
    public async Task UpdateLinksAttributes(IReadOnlyList<(ITechObjectsLinkAttribute attribute, ComplexValue value)> attributes, CancellationToken cancellationToken)
    {
        if (attributes.Count == 0)
        {
            return;
        }

        var attrDtos = new List<UpLinksAttrValuesInputDto>(attributes.Count);
        var attrDisplayNameDtos = new List<SetLinkBlobAttrDisplayValueInputDto>(attributes.Count);
        foreach (var (Attribute, NewValue) in attributes)
        {
            // Decides the text sent to the server, the unit and whether display text is needed,
            // based on the attribute type.
            var (newAttrValue, unitGuid, needSetDisplayValue) = ParseAttributeNewValue((Attribute, NewValue));
            attrDtos.Add(new UpLinksAttrValuesInputDto
            {
                LinkId = Attribute.Link.Id,
                AttributeName = Attribute.ObjectsTypesLinkAttribute.AttributeType.Name,
                AttributeValue = newAttrValue ?? string.Empty,
                UnitGuid = unitGuid
            });
            if (needSetDisplayValue)
            {
                // Display text uses the value's "S" format and is cut to its first 255 characters.
                var displayTextValue = NewValue.ToString("S");
                attrDisplayNameDtos.Add(new SetLinkBlobAttrDisplayValueInputDto
                {
                    LinkId = Attribute.Link.Id,
                    AttrName = Attribute.ObjectsTypesLinkAttribute.AttributeType.Name,
                    AttrDisplayName = displayTextValue.Length <= 255 ? (displayTextValue ?? string.Empty) : displayTextValue[..255]
                });
            }
        }

        // Display values are sent only after this call returns, so they always refer to values
        // already written.
        await _Repository.LoodsmanClient.EditObject.UpLinksAttrValuesAsync([.. attrDtos], cancellationToken);

        // Устанавливаем display value для BLOB атрибутов
        if (attrDisplayNameDtos.Count > 0)
        {
            var semaphore = new SemaphoreSlim(Globals.BatchSize, Globals.BatchSize);
            var tasks = new List<Task>();
            foreach (var dto in attrDisplayNameDtos)
            {
                await semaphore.WaitAsync(cancellationToken);
                tasks.Add(Task.Run(async () =>
                {
                    await _Repository.LoodsmanClient.EditObject.SetLinkBlobAttrDisplayValue(dto, cancellationToken);
                })
                .ContinueWith(_ => { return semaphore.Release(); }));
            }
            await Task.WhenAll(tasks);
        }
    }

    /// <summary>
    /// The unit stays an empty string unless the type is integer or double, which copy the value's
    /// own MeasurementUnitId.
    /// </summary>
    private static (string? value, string? unitGuid, bool needSetDisplayValue) ParseAttributeNewValue(
        (ITechObjectsLinkAttribute Attribute, ComplexValue newValue) attribute)
    {
        string? newAttrValue = null;
        string? unitGuid = string.Empty;
        bool needSetDisplayValue = false;
        switch (attribute.Attribute.ObjectsTypesLinkAttribute.AttributeType.ValueType)
        {
            case ComplexValueType.String: // Строковый атрибут
            case ComplexValueType.Object: // Ссылка на объект
            case ComplexValueType.TemplatedString: // Шаблонная строка
                newAttrValue = attribute.newValue.ToString();
                break;
            case ComplexValueType.Text: // Текст длинной строкой
                newAttrValue = attribute.newValue.ToString();
                needSetDisplayValue = true;
                break;
            case ComplexValueType.Integer: // Целочисленный атрибут
                // The cast throws if the new value is not an IntegerValue, even though the
                // attribute type says integer.
                var intVal = (IntegerValue)attribute.newValue;
                newAttrValue = intVal.Value.ToString(); // Без учёта едизмерения
                unitGuid = intVal.MeasurementUnitId;
                break;
            case ComplexValueType.Double: // Дробный атрибут
                var dblVal = (DoubleValue)attribute.newValue;
                // The invariant culture keeps '.' as the decimal separator regardless of the
                // current culture.
                newAttrValue = dblVal.Value.ToString(CultureInfo.InvariantCulture); // Без учёта едизмерения
                unitGuid = dblVal.MeasurementUnitId;
                break;
            case ComplexValueType.RichText: // Форматированный документ MS Word
            case ComplexValueType.Collection: // Коллекция
            case ComplexValueType.FinancialData: // Финансовый показатель SailCost
            case ComplexValueType.FinancialCalculations: // Финансовые расчеты SailCost
            case ComplexValueType.Table: // Таблица
            case ComplexValueType.File: // Файл
                // The binary types are sent as Base64 of the value's byte array and always need
                // display text.
                newAttrValue = Convert.ToBase64String(attribute.newValue.ToByteArray());
                needSetDisplayValue = true;
                break;
        }

        return (newAttrValue, unitGuid, needSetDisplayValue);
    }

    /// <summary>
    /// Throws if any link type that leads to an operation lacks the position attribute, since
    /// operations could not be ordered without it.
    /// </summary>
    private void CheckExistsOperationsOrder(IReadOnlyList<ITechObjectsLink> links)
    {
        if (links.Where(link => link.Object2.IsInstanceOf(_COMMON_OPERATION_TYPE))
            .Select(link => link.ObjectsTypesLink).DistinctBy(typeLink => typeLink.Id).Where(typeLink =>
            typeLink.Attributes.All(attr => attr.AttributeType.Name != _POSITION_CONTROL_LINK_ATTR))
            .Select(typeLink => typeLink.ObjectType2.DisplayName).ToList().Any())
        {
            throw new InvalidOperationException(Resources.OperationOrderNotSetInModel);
        }
    }

    /// <summary>
    /// Throws when an operation link has no order row, compared as strings of the ids, or when any
    /// row has the value "0".
    /// </summary>
    private void CheckFillOperationsOrder(IReadOnlyList<ITechObjectsLink> links, ICollection<GetAttributesValuesOutputDto> operationsOrderValues)
    {
        if (links.Where(link => link.Object2.IsInstanceOf(_COMMON_OPERATION_TYPE)).ToList().Where(item =>
            operationsOrderValues.All(value => value.IdLink.ToString() != item.Id.ToString())).ToList().Any()
            || operationsOrderValues.Any(item => item.Value == "0"))
        {
            throw new InvalidOperationException(string.Format(Resources.OperationOrderNotFilled));
        }
    }

    #region Private methods

    /// <summary>
    /// With isRecursive, every linked object readable by the user is returned except the starting
    /// ids themselves, and no link id is recorded. Without it, only the direct children are
    /// returned, each with the id of the link that reaches it. No ids means no server call.
    /// </summary>
    private async Task<IReadOnlyList<ITechObject>> GetAllLinkedChildren(IEnumerable<int> ids, bool isRecursive, CancellationToken cancellationToken)
    {
        var result = new List<ITechObject>();
        if (!ids.Any())
        {
            return result;
        }

        var idSet = new HashSet<int>(ids);
        var idsStr = string.Join(',', ids.Select(id => id.ToString()));

        if (isRecursive)
        {
            var objectRows = await _Repository.LoodsmanClient.ObjectInfo.FindAllLinkedObjectsAsync(idsStr, (int)EAccessFlags.ACCESS_READ, cancellationToken);
            // The recursive search can report the starting objects themselves, so they are left
            // out by version id.
            foreach (var r in objectRows.Where(item => !idSet.Contains(item.IdVersion)))
            {
                var dto = ConvertDto(r);
                result.Add(new TechObject(dto, null, _Repository));
            }
        }
        else
        {
            var objectRows = await _Repository.LoodsmanClient.ObjectInfo.GetLinkedObjectsForObjectsAsync(idsStr, null, false, cancellationToken);
            foreach (var r in objectRows)
            {
                var dto = ConvertDto(r);
                result.Add(new TechObject(dto, r.IdLink, _Repository));
            }
        }

        return result;
    }

    /// <summary>
    /// Loads all children first and then keeps those for which IsInstanceOf(type.Name) holds, so
    /// filtering does not reduce server traffic.
    /// </summary>
    private async Task<IReadOnlyList<ITechObject>> GetAllLinkedChildren(IEnumerable<int> ids, bool isRecursive, ITechObjectType type, CancellationToken cancellationToken)
    {
        return (await GetAllLinkedChildren(ids, isRecursive, cancellationToken)).Where(x => x.IsInstanceOf(type.Name)).ToList();
    }

    /// <summary>
    /// A type or state unknown to the model is stored as id 0 rather than failing. The id comes
    /// from IdVersion here and from IdChild in the next overload.
    /// </summary>
    private TechObjectDto ConvertDto(FindAllLinkedObjectsOutputDto from)
    {
        var type = _Repository.Model.ObjectsTypes.GetByExternalId(from.IdType);
        var state = _Repository.Model.StatesTypes.FirstOrDefault(item => item.ExternalId == from.IdState);

        return new TechObjectDto()
        {
            Id = from.IdVersion,
            DisplayName = from.Product,
            Name = from.Product,
            TypeId = type != null ? type.Id : 0,
            StateId = state != null ? state.Id : 0,
            AccessLevel = from.AccessLevel,
            CheckoutId = from.IdLock,
            Version = from.Version,
            IsReadOnly = GetIsReadOnly(from.IdLock, from.AccessLevel)
        };
    }

    private TechObjectDto ConvertDto(GetLinkedObjectsForObjectsOutputDto from)
    {
        var type = _Repository.Model.ObjectsTypes.GetByExternalId(from.IdType);
        var state = _Repository.Model.StatesTypes.FirstOrDefault(item => item.ExternalId == from.IdState);

        return new TechObjectDto()
        {
            Id = from.IdChild,
            DisplayName = from.Product,
            Name = from.Product,
            TypeId = type != null ? type.Id : 0,
            StateId = state != null ? state.Id : 0,
            AccessLevel = from.AccessLevel,
            CheckoutId = from.IdLock,
            Version = from.Version,
            IsReadOnly = GetIsReadOnly(from.IdLock, from.AccessLevel)
        };
    }

    /// <summary>
    /// Null CAD key and placement become empty strings, and the entry kind is cast straight to
    /// TechObjectsLinkEntryType.
    /// </summary>
    private TechObjectsLinkEntryDto ConvertDto(GetLinkEntriesOutputDto from)
    {
        return new TechObjectsLinkEntryDto()
        {
            Id = from.LinkEntryId,
            Type = (TechObjectsLinkEntryType)from.LinkEntryKind,
            Key = from.LinkEntryGuid,
            FamilyKey = from.FamilyKey,
            CadKey = from.CadKey ?? string.Empty,
            CadPlacement = from.CadPlacement ?? string.Empty,
            MinQuantity = from.MinQuantity,
            MaxQuantity = from.MaxQuantity
        };
    }

    /// <summary>Признак что объект только для чтения.</summary>
    private bool GetIsReadOnly(int checkoutId, int accessLevel)
    {
        // Если объект не подсоединен к хранилищу
        if (_Repository.Context.CheckoutId == 0)
        {
            // A context checkout id of 0 makes every object read-only, before the object's own
            // checkout or access level is looked at.
            return true;
        }

        // Если объект не на текущей редакции
        if (checkoutId > 0 && _Repository.Context.CheckoutId != checkoutId)
        {
            // An object checkout id of 0 or less passes this check. Only a different positive id
            // marks the object read-only. For example, with context 5, checkout 7 is read-only and
            // checkout 0 is not.
            return true;
        }

        // Если доступ к объекту InformationOnly
        if (accessLevel < (int)TechObjectAccessLevel.ReadWrite)
        {
            // Any access level below ReadWrite makes the object read-only.
            return true;
        }

        return false;
    }

    /// <summary>
    /// Creates a control step for each controlled parameter under the earlier operations that has
    /// exactly one parameter link ending at it, and attaches that step to the control operation. It
    /// then deletes control steps whose parameter is no longer both controlled and present in an
    /// earlier operation.
    /// </summary>
    private async Task UpdateControlledParameters(ITechObjectsLink parentLink, CancellationToken cancellationToken)
    {
        var newControlObjType = _Repository.Model.ObjectsTypes.GetByName(_CONTROL_PARAM_TECH_CONTROL_STEP_TYPE);
        if (newControlObjType.Attributes.All(attr => attr.AttributeType.Name != _COMMON_STEP_TEXT_PARAM_ATTR))
        {
            // Fails before any server work if the control step type has no step text attribute,
            // because each new step's text is written to it.
            throw new InvalidOperationException(Resources.TextAttributeNotSetInModel);
        }

        var parameterType = _Repository.Model.ObjectsTypes.GetByName(_COMMON_PARAMETR_TYPE);
        if (parameterType == null)
        {
            throw new InvalidOperationException();
        }

        var controlParamAttrType = _Repository.Model.AttributesTypes.GetByName(_CONTROL_PARAM_CONTROLLED_PARAMETR_ATTR);
        if (controlParamAttrType is null)
        {
            throw new InvalidOperationException();
        }

        // Links to the sibling operations that come before parentLink in position order. This call
        // can throw if the order is missing or zero.
        var links = await GetPreviousLinks(parentLink, cancellationToken);

        var controlOperation = parentLink.Object2;

        var allPrevParameters = new List<ITechObject>();
        if (links.Any())
        {
            // Collects every parameter anywhere below the earlier operations.
            var prevOperationsList = await GetAllLinkedChildren(links.Select(item => item.Object2.Id), isRecursive: true, parameterType, cancellationToken);
            allPrevParameters = [.. prevOperationsList];

            if (allPrevParameters.Any())
            {
                var allPrevParametersIds = string.Join(',', allPrevParameters.Select(obj => obj.Id.ToString()));
                var attrsSource = await _Repository.LoodsmanClient.ObjectInfo.GetAttributesValues2Async(allPrevParametersIds, controlParamAttrType.ExternalId.ToString(), cancellationToken);
                // Only parameters whose controlled flag value is "1" are kept.
                var controlParameters = allPrevParameters.Where(item =>
                    attrsSource.Where(att => att.Value == "1").Select(attr => attr.IdVersion).Contains(item.Id)).ToList();

                // Loads, in one call, the parameter links in both directions for all controlled
                // parameters, so the count check below needs no further server calls.
                var allParametersLinks = await _Repository.ObjectsLinks.Find(
                    _COMMON_OBJECT_PARAMETR_LINK_TYPE,
                    TechObjectsTypesLinkDirection.Both, controlParameters, cancellationToken);

                foreach (var parameter in controlParameters)
                {
                    // Only a parameter with exactly one such link ending at it gets a new step.
                    // With none or with two or more, no step is created.
                    if (allParametersLinks.Where(item => item.Object2.Id == parameter.Id).ToList().Count == 1)
                    {
                        // The new step's name is a fresh GUID string. If creation returns null,
                        // the parameter is skipped.
                        ITechObject? newObj = await _Repository.Objects.Create(newControlObjType, Guid.NewGuid().ToString(), cancellationToken);
                        if (newObj is not null)
                        {
                            // If a link type is missing from the model, that link is not created
                            // and no error is raised.
                            var linkType = _Repository.Model.LinksTypes.GetByName(_CONTROL_PARAM_CONSISTS_OF_LINK_TYPE);
                            if (linkType is not null)
                            {
                                await controlOperation.Links.Create(newObj, linkType, cancellationToken);
                            }
                            linkType = _Repository.Model.LinksTypes.GetByName(_COMMON_OBJECT_PARAMETR_LINK_TYPE);
                            if (linkType is not null)
                            {
                                await newObj.Links.Create(parameter, linkType, cancellationToken);
                            }

                            // The step's text attribute is set to a reference to the parameter's
                            // name, and only when the attribute is of Text type.
                            var textParameterAttribute = await newObj.Attributes.GetByName(_COMMON_STEP_TEXT_PARAM_ATTR, cancellationToken);
                            if (textParameterAttribute is not null)
                            {
                                await SetParamRefToObjTextAttr(parameter, textParameterAttribute, cancellationToken);
                            }
                        }
                    }
                }
            }
        }

        // Also finds the parameters reached through the operation's existing control steps.
        var operationParameters = await GetAllLinkedChildren([controlOperation.Id], isRecursive: true, parameterType, cancellationToken);

        if (operationParameters.Any())
        {
            var operationParametersIds = string.Join(',', operationParameters.Select(obj => obj.Id.ToString()));
            var atr = await _Repository.LoodsmanClient.ObjectInfo.GetAttributesValues2Async(operationParametersIds, controlParamAttrType.ExternalId.ToString(), cancellationToken);

            var operationControlParametersIds = atr.Where(item => item.Value == "1").Select(item => item.IdVersion).ToHashSet();

            // A parameter is removed when it is not flagged controlled or is not among the
            // parameters of earlier operations.
            var differencesParams = operationParameters.Where(item => !operationControlParametersIds.Contains(item.Id) || !allPrevParameters.Any(param => param.Id == item.Id));

            foreach (var param in differencesParams)
            {
                var dto = await _Repository.LoodsmanClient.ObjectInfo.FindPathAsync(new FindPathInputDto { IdVersion = param.Id, Context = controlOperation.Id.ToString() }, cancellationToken);
                // Only paths of exactly three entries are handled, and the entry at Level 1 is
                // taken as the control step. Parameters at other depths are left in place.
                if (dto is not null && dto.Count == 3)
                {
                    var foundControlStepObj = await _Repository.Objects.GetById(dto.First(item => item.Level == 1).IdVersion, cancellationToken);

                    if (foundControlStepObj is not null)
                    {
                        var link = (await controlOperation.Links.Find(foundControlStepObj, cancellationToken)).FirstOrDefault();
                        if (link is not null)
                        {
                            // Deletes only the first link from the control operation to that step
                            // object.
                            await _Repository.Objects.Delete(link, true, cancellationToken);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns the downward links of parentLink's parent. When the position attribute type exists,
    /// only links with a parseable position below parentLink's position are kept.
    /// </summary>
    private async Task<IReadOnlyList<ITechObjectsLink>> GetPreviousLinks(ITechObjectsLink parentLink, CancellationToken cancellationToken)
    {
        // Includes parentLink itself, and it is the order check below that removes it.
        var links = await parentLink.Object1.Links.GetAllByDirection(TechObjectsTypesLinkDirection.Down, cancellationToken);
        CheckExistsOperationsOrder(links);

        // With no position attribute name, or no such type in the model, all links are returned
        // unfiltered. The existence check above still runs.
        if (string.IsNullOrEmpty(_POSITION_CONTROL_LINK_ATTR))
        {
            return links;
        }

        var attributeType = _Repository.Model.AttributesTypes.GetByName(_POSITION_CONTROL_LINK_ATTR);

        if (attributeType == null)
        {
            return links;
        }
        else
        {
            // Loads the link ids before reading values, because the read call below does not take
            // ids.
            var linkIds = string.Join(',', links.Select(obj => obj.Id.ToString()));
            await _Repository.LoodsmanClient.ObjectInfo.LoadIdsAsync(new LoadsIdsInputDto
            {
                Ids = linkIds,
                Mode = (int)EObjectsType.LINKS
            }, cancellationToken);
            var operationsOrderValues = (await _Repository.LoodsmanClient.ObjectInfo.GetAttributesValuesGETAsync(attributeType.ExternalId.ToString(),
                (int)EObjectsType.LINKS, (int)EAccessFlags.ACCESS_READ, cancellationToken)).ToList();

            if (operationsOrderValues is null)
            {
                return links;
            }

            // Throws if any operation link has no position or a position of "0".
            CheckFillOperationsOrder(links, operationsOrderValues);

            // A missing row gives Convert.ToInt32(null), which is 0, so no link with a positive
            // position counts as earlier.
            var currentOperationOrder = Convert.ToInt32(operationsOrderValues.FirstOrDefault(item => item.IdLink == parentLink.Id)?.Value);
            // With positions 10, 20, 30 and parentLink at 20, only the link at 10 is kept. Values
            // that do not parse as integers are never kept.
            var prevLinksIds = operationsOrderValues.Where(attr =>
                {
                    return int.TryParse(attr.Value, out var attrValue) && attrValue < currentOperationOrder;
                })
                .Select(attr => attr.IdLink).ToHashSet();
            links = links.Where(item => prevLinksIds.Contains(item.Id)).ToList();
        }

        return links;
    }

    /// <summary>
    /// Works like GetLinksAttributesValues for objects. Rows are matched to objects by IdVersion,
    /// and text and binary values load by object id.
    /// </summary>
    private async Task<IReadOnlyList<ITechObjectAttribute>> GetObjectsAttributesValues(
        IReadOnlyCollection<ITechObject> objects, IReadOnlyCollection<ITechAttributeType> attributeTypes, CancellationToken cancellationToken)
    {
        if (!objects.Any() || !attributeTypes.Any())
        {
            return [];
        }

        var ids = string.Join(',', objects.Select(item => item.Id));
        var loadIdsDto = new LoadsIdsInputDto
        {
            Ids = ids,
            Mode = (int)EObjectsType.OBJECTS
        };
        await _Repository.LoodsmanClient.ObjectInfo.LoadIdsAsync(loadIdsDto, cancellationToken);
        var attrTypeIds = string.Join(',', attributeTypes.Select(item => item.ExternalId));
        var attrSources = await _Repository.LoodsmanClient.ObjectInfo.GetAttributesValuesGETAsync(attrTypeIds, (int)EObjectsType.OBJECTS, 0, cancellationToken);
        var result = new List<ITechObjectAttribute>();
        var objDict = objects.ToDictionary(item => item.Id, item => item);
        var attrTypeDict = attributeTypes.ToDictionary(item => item.Name, item => item);
        foreach (var attrSource in attrSources)
        {
            var obj = objDict.GetValueOrDefault(attrSource.IdVersion);
            if (obj is null) { continue; }

            var attrType = attrTypeDict.GetValueOrDefault(attrSource.Name);
            if (attrType is null) { continue; }

            var attr = new TechObjectAttributeDto();
            var value = await GetAttributeValue(attrType, attrSource, true, cancellationToken);
            attr.Id = attrSource.Id;
            attr.Name = attrSource.Name;
            attr.AttributeTypeId = attrType.Id;
            attr.Value = value.Item1;
            attr.DisplayValue = value.Item2;

            // Each object must be the concrete TechObject type, or the cast throws.
            result.Add(new TechObjectAttribute(attr, (TechObject)obj));
        }
        return result;
    }

    /// <summary>
    /// Returns the value together with its display text. Any exception, including a parse or Base64
    /// failure, is caught, and the method then returns null with an empty display.
    /// </summary>
    private async Task<Tuple<ComplexValue?, string>> GetAttributeValue(ITechAttributeType attrType, GetAttributesValuesOutputDto attrSource, bool isObject, CancellationToken cancellationToken)
    {
        try
        {
            // Links pass 0 as the object id, and the text and binary reads then rely on the row's
            // IdLink.
            var idobject = isObject ? attrSource.IdVersion : 0;
            switch (attrType.ValueType)
            {
                case ComplexValueType.String: // Строковый атрибут
                case ComplexValueType.Object: // Ссылка на объект
                case ComplexValueType.TemplatedString: // Шаблонная строка
                    {
                        var value = ComplexValueFactory.Create(attrType.ValueType, attrSource.Value);
                        return new Tuple<ComplexValue?, string>(value, attrSource.Value ?? string.Empty);
                    }
                case ComplexValueType.Integer: // Целочисленный атрибут
                    {
                        // A null integer leaves the switch and ends in the shared null, empty
                        // result.
                        if (attrSource.Value == null)
                        {
                            break;
                        }

                        var result = new IntegerValue();
                        // int.Parse uses the current culture and throws on text it cannot parse,
                        // which is caught below.
                        result.Value = int.Parse(attrSource.Value);
                        if (!string.IsNullOrEmpty(attrSource.IdUnit))
                        {
                            result.MeasurementUnitId = attrSource.IdUnit;
                        }

                        return new Tuple<ComplexValue?, string>(result, result.ToString());
                    }
                case ComplexValueType.Double: // Дробный атрибут
                    {
                        if (attrSource.Value == null)
                        {
                            break;
                        }

                        var result = new DoubleValue();
                        // NumberStyles.Any with the invariant culture parses "1,234.5" as 1234.5.
                        result.Value = double.Parse(attrSource.Value, NumberStyles.Any, CultureInfo.InvariantCulture);
                        if (!string.IsNullOrEmpty(attrSource.IdUnit))
                        {
                            result.MeasurementUnitId = attrSource.IdUnit;
                        }

                        return new Tuple<ComplexValue?, string>(result, result.ToString());
                    }
                case ComplexValueType.Text: // Текст длинной строкой                            
                    {
                        AttributeTextPlainValueDto? attrTextDto;

                        if (isObject)
                        {
                            // Text values are not in the bulk row, so each one costs a further
                            // server call, by object or by link.
                            attrTextDto = await _Repository.LoodsmanClient.ObjectInfo.TextPlainValueAsync(idobject, attrType.Name, cancellationToken);
                        }
                        else
                        {
                            attrTextDto = await _Repository.LoodsmanClient.ObjectInfo.TextPlainValue2Async(attrSource.IdLink, attrType.Name, cancellationToken);
                        }
                        if (attrTextDto == null)
                        {
                            // When no text comes back, the value is null but the row's raw text is
                            // still shown.
                            return new Tuple<ComplexValue?, string>(null, attrSource.Value ?? string.Empty);
                        }

                        TextValue? result = new TextValue { Value = attrTextDto.TextPlainValue };
                        return new Tuple<ComplexValue?, string>(result, result.ToString() ?? string.Empty);
                    }
                case ComplexValueType.RichText: // Форматированный документ MS Word
                case ComplexValueType.Collection: // Коллекция
                case ComplexValueType.FinancialData: // Финансовый показатель SailCost
                case ComplexValueType.FinancialCalculations: // Финансовые расчеты SailCost
                case ComplexValueType.Table: // Таблица
                case ComplexValueType.File: // Файл
                    {
                        // Binary values are also read one by one, by object id (0 for links) and
                        // link id.
                        var attrBlob = await _Repository.LoodsmanClient.ObjectInfo.GetAttrBlobValueByIdAsync(idobject, attrType.Name, attrSource.IdLink, cancellationToken);
                        var attrDto = attrBlob?.FirstOrDefault();
                        if (attrDto == null)
                        {
                            return Tuple.Create<ComplexValue?, string>(null, string.Empty);
                        }

                        // The payload is decoded in two steps: Base64 into bytes, those bytes read
                        // as UTF-8 text, and that text decoded from Base64 again into the value's
                        // bytes.
                        var dataBytes = Convert.FromBase64String(attrDto.Data);
                        var base64Data = Convert.FromBase64String(Encoding.UTF8.GetString(dataBytes));

                        // Uses the library factory, which builds a value from bytes, rather than
                        // the internal factory imported above.
                        var value = Welletec.ComplexValues.ComplexValueFactory.CreateFromByteArray(attrType.ValueType, base64Data);
                        return Tuple.Create<ComplexValue?, string>(value, value.ToString() ?? string.Empty);
                    }
            }
        }
        catch
        {
        }

        return Tuple.Create<ComplexValue?, string>(null, string.Empty);
    }


    /// <summary>
    /// Does nothing unless the target attribute is of Text type.
    /// </summary>
    private async Task SetParamRefToObjTextAttr(ITechObject parameter, ITechObjectAttribute attribute, CancellationToken cancellationToken)
    {
        var attrType = attribute.ObjectTypeAttribute.AttributeType.ValueType;
        if (attrType != ComplexValueType.Text)
        {
            return;
        }

        // If the constant is absent, the name attribute is looked up under an empty name.
        var attrNameParamName = _Repository.Model.Constants.GetByName("COMMON_NAME_PARAM_ATTR")?.Value ?? string.Empty;
        var parameterNameAttribute = await parameter.Attributes.GetByName(attrNameParamName, cancellationToken);
        // A parameter whose name displays as "Torque" gives "<$Torque$>". A missing name attribute
        // gives "<$$>".
        var textValue = $"<${parameterNameAttribute?.DisplayValue}$>";

        var newValue = ComplexValueFactory.Create(attrType, textValue);
        await attribute.SetValue(newValue, cancellationToken);
    }


    /// <summary>
    /// Changes the passed list: each link it matches is removed, so later filters in FilterLinks
    /// cannot match it again. A None filter or an unknown filter type matches nothing and removes
    /// nothing.
    /// </summary>
    private List<Tuple<ITechObjectsLink, string>> FilterLinks(List<ITechObjectsLink> links, TechObjectsTreeModelItemFilter filter)
    {
        switch (filter.Type)
        {
            case TechObjectsTreeModelItemFilterType.None:
                return [];
            case TechObjectsTreeModelItemFilterType.ObjectType:
                {
                    // Matches only the exact type id of Object2, without derived types.
                    var acceptableLinks = links.Where(item => filter.TypesIds.Contains(item.Object2.Type.Id)).ToList();
                    links.RemoveAll(item => acceptableLinks.Contains(item));
                    return acceptableLinks.Select(item => new Tuple<ITechObjectsLink, string>(item, filter.ToString())).ToList();
                }
            case TechObjectsTreeModelItemFilterType.LinkTypeAndObjectType:
                {
                    var result = new List<Tuple<ITechObjectsLink, string>>();
                    // Unknown type ids are dropped. The remaining types match Object2's type or
                    // any type it derives from, and the link type must equal filter.LinkId.
                    var types = filter.TypesIds.Select((int typeId) => _Repository.Model.ObjectsTypes.GetById(typeId)).Where(item => item is not null);
                    foreach (var link in links)
                    {
                        if (link.ObjectsTypesLink.LinkType.Id == filter.LinkId && types.Any(type => type == link.Object2.Type ||
                            link.Object2.Type.IsDerivedFrom(type)))
                        {
                            result.Add(new Tuple<ITechObjectsLink, string>(link, filter.ToString()));
                        }
                    }
                    links.RemoveAll(link => result.Exists(item => item.Item1 == link));
                    return result;
                }
        }
        return [];
    }

    /// <summary>
    /// An empty script body returns the padded number unchanged. A null result or an exception
    /// gives an empty string, and the exception is logged under the numerator's name.
    /// </summary>
    private async Task<string> ExecuteNumeratorScript(ITechNumerator numerator, ITechObjectsLink link, ITechObjectsLink? prevLink, string current)
    {
        try
        {
            if (string.IsNullOrEmpty(numerator.Function.Body)) { return current; }
            // The script receives, in order: the numerator, the link, the previous link (null for
            // the first) and the current padded number.
            var result = await _Repository.Model.ScriptEngine.Invoke(numerator.Function, [numerator, link, prevLink, current]);
            if (result is not null)
            {
                return result.ToString() ?? string.Empty;
            }
        }
        catch (Exception ex)
        {
            Logger.Current.Error(numerator.Name + ".Function.", ex.Message);
        }
        return string.Empty;
    }

    /// <summary>
    /// Only structural links are queried, and the optional kind filter is applied after loading.
    /// Each entry is paired back with its link by LinkId.
    /// </summary>
    private async Task<IReadOnlyList<ITechObjectsLinkEntry>> GetAllLinksEntries(IReadOnlyList<ITechObjectsLink> links, TechObjectsLinkEntryType? entryType, CancellationToken cancellationToken)
    {
        // ToDictionary throws if the same structural link id appears twice.
        var linksDict = links.Where(item => item.ObjectsTypesLink.IsStructural).ToDictionary(item => item.Id, item => (TechObjectsLink)item);
        var entriesDtos = await _Repository.LoodsmanClient.ObjectInfo.GetLinksEntriesAsync(linksDict.Keys, cancellationToken);
        if (entryType != null)
        {
            entriesDtos = entriesDtos.Where(item => item.LinkEntryKind == (int)entryType).ToList();
        }
        return entriesDtos.Select(item => new TechObjectsLinkEntry(ConvertDto(item), linksDict.GetValueOrDefault(item.LinkId)!)).ToList();
    }

    #endregion       

    /// <summary>
    /// The explicit interface members forward to the private and public methods above. The
    /// single-id overloads wrap the id in a one-element collection.
    /// </summary>
    async Task<IReadOnlyList<ITechObject>> ITechBatchOperations.GetAllLinkedChildren(int id, bool isRecursive, CancellationToken cancellationToken)
    {
        return await GetAllLinkedChildren([id], isRecursive, cancellationToken);
    }
    async Task<IReadOnlyList<ITechObject>> ITechBatchOperations.GetAllLinkedChildren(IEnumerable<int> ids, bool isRecursive, CancellationToken cancellationToken)
    {
        return await GetAllLinkedChildren(ids, isRecursive, cancellationToken);
    }
    async Task<IReadOnlyList<ITechObject>> ITechBatchOperations.GetAllLinkedChildren(int id, bool isRecursive, ITechObjectType type, CancellationToken cancellationToken)
    {
        return await GetAllLinkedChildren([id], isRecursive, type, cancellationToken);
    }
    async Task<IReadOnlyList<ITechObject>> ITechBatchOperations.GetAllLinkedChildren(IEnumerable<int> ids, bool isRecursive, ITechObjectType type, CancellationToken cancellationToken)
    {
        return await GetAllLinkedChildren(ids, isRecursive, type, cancellationToken);
    }
    async Task ITechBatchOperations.UpdateControlledParameters(ITechObjectsLink parentLink, CancellationToken cancellationToken)
    {
        await UpdateControlledParameters(parentLink, cancellationToken);
    }
    async Task<IReadOnlyList<ITechObjectsLinkAttribute>> ITechBatchOperations.GetLinksAttributesValues(IReadOnlyList<ITechObjectsLink> links, IReadOnlyList<ITechAttributeType> attributeTypes, CancellationToken cancellationToken)
    {
        return await GetLinksAttributesValues(links, attributeTypes, cancellationToken);
    }
    async Task<IReadOnlyList<ITechObjectsLinkAttribute>> ITechBatchOperations.GetLinksAttributesValues(IReadOnlyList<ITechObjectsLink> links, ITechAttributeType attributeType, CancellationToken cancellationToken)
    {
        return await GetLinksAttributesValues(links, [attributeType], cancellationToken);
    }
    async Task<IReadOnlyList<ITechObjectAttribute>> ITechBatchOperations.GetObjectsAttributesValues(IReadOnlyList<ITechObject> objects, IReadOnlyList<ITechAttributeType> attributeTypes, CancellationToken cancellationToken)
    {
        return await GetObjectsAttributesValues(objects, attributeTypes, cancellationToken);
    }
    async Task<IReadOnlyList<ITechObjectAttribute>> ITechBatchOperations.GetObjectsAttributesValues(IReadOnlyList<ITechObject> objects, ITechAttributeType attributeType, CancellationToken cancellationToken)
    {
        return await GetObjectsAttributesValues(objects, [attributeType], cancellationToken);
    }
    async Task ITechBatchOperations.RenumerateLinks(IReadOnlyList<ITechObjectsLink> links, IReadOnlyList<ITechNumerator> numerators, CancellationToken cancellationToken)
    {
        await RenumerateLinks(links, numerators, cancellationToken);
    }
    List<Tuple<ITechObjectsLink, string>> ITechBatchOperations.FilterLinks(IEnumerable<ITechObjectsLink> links, IEnumerable<string> filters)
    {
        return FilterLinks(links, filters);
    }
    List<ITechObjectsLink> ITechBatchOperations.SortLinks(IReadOnlyList<ITechObjectsLink> links, string? filter, Dictionary<int, int?>? orderDict)
    {
        return SortLinks(links, filter, orderDict);
    }
    Task<List<ITechObjectsLink>> ITechBatchOperations.SortLinks(IReadOnlyList<ITechObjectsLink> links, string? filter, CancellationToken cancellationToken)
    {
        return SortLinks(links, filter, cancellationToken);
    }
    Task<IReadOnlyList<ITechObjectsLink>> ITechBatchOperations.FilterLinksByCurrentConfiguration(IReadOnlyList<ITechObjectsLink> links, CancellationToken cancellationToken)
    {
        return FilterLinksByCurrentConfiguration(links, cancellationToken);
    }
    bool ITechBatchOperations.IsHierarchyValid(IReadOnlyList<ITechObjectsLink> links, bool direct)
    {
        return IsHierarchyValid(links, direct);
    }
    Task<IReadOnlyList<ITechObjectsLinkEntry>> ITechBatchOperations.GetAllLinksEntries(IReadOnlyList<ITechObjectsLink> links, TechObjectsLinkEntryType? entryType, CancellationToken cancellationToken)
    {
        return GetAllLinksEntries(links, entryType, cancellationToken);
    }
}
