/*
 * Serves the child endpoints of a tech object: listing its child links, creating a child with its
 * link, copying or moving children under a parent, renumbering them and rewriting their order
 * values, all through ITechDataRepository. Most actions first load the parent by the route id and
 * return a 404 Problem when it is missing. When the context's type derives from the technology
 * type, create and copy go through the template manager, and listing adds templated states for
 * instance templates. Order comes from an integer link attribute whose type is named by a
 * constant. Sorting happens inside groups keyed by the filter string paired with each link.
 */
using Welletec.Common.Web.Swagger;
using Welletec.ComplexValues;
using Welletec.Vertical.Core;
using Welletec.Vertical.Web.Administration.Identity;
using Welletec.Vertical.Web.Client;
using Welletec.Vertical.Web.Server.Filters;
using Welletec.Vertical.Web.Server.Helpers;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Primitives;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace Welletec.Vertical.Web.Server;

/// <summary>
/// Объекты-потомки.
/// </summary>
[Route("/api/objects/{id:int}/children")]
[ApiController]
[Authorize]
[SwaggerTag("Object children")]
public class ObjectChildrenController : ControllerBase
{
    /// <summary>
    /// Экземпляр репозитория.
    /// </summary>
    private readonly ITechDataRepository _Repository;

    /// <summary>
    /// Тип объекта, указывающий, что объект является технологией
    /// </summary>
    [TechConstant]
    private readonly string _COMMON_TECHNOLOGY_TYPE = string.Empty;

    /// <summary>
    /// Тип связи ТТРО.
    /// </summary>
    [TechConstant]
    private readonly string _LINK_OPER_LINK_TYPE = string.Empty;

    /// <summary>
    /// Типы ТТРО (нескольких типов), указывающие на операции.
    /// </summary>
    [TechConstant]
    private readonly string _LINK_OPER_TYPES = string.Empty;

    /// <summary>
    /// Тип атрибута связи, отвечающий за порядок связей в объекте.
    /// </summary>
    [TechConstant]
    private readonly string _POSITION_CONTROL_LINK_ATTR = string.Empty;

    /// <summary>
    /// Связь с ПТО.
    /// </summary>
    [TechConstant]
    private readonly string _TEMPLATE_OPER_LINK_TYPE = string.Empty;

    /// <summary>
    /// Типы операций.
    /// </summary>
    [TechConstant]
    private readonly string _COMMON_OPERATION_TYPE = string.Empty;

    /// <summary>
    /// Объекты-потомки.
    /// </summary>
    public ObjectChildrenController(ITechDataRepository repository)
    {
        // The repository is kept for every action; its model supplies types, numerators and
        // constants, and its context supplies the current object and type ids.
        _Repository = repository;
        // Every action reads the fields marked [TechConstant], so this call (which is passed this
        // controller) must stay here, before any action can run.
        _Repository.Model.Constants.FillConstantFieldsValues(this);
    }

    /// <summary>
    /// Выполняет получение списка связей объекта-потомков.
    /// </summary>
    /// <param name="id">Id объекта-родителя</param>
    /// <param name="cancellationToken"></param>
    [HttpPost("get-all")]
    [Consumes("application/json")]
    [Produces("application/json")]
    [ProducesResponseType(StatusCodes.Status200OK)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status404NotFound)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status422UnprocessableEntity)]
    public async Task<ActionResult<IReadOnlyList<TechObjectsTreeItemDto>>> GetAll([FromRoute] int id, [FromBody] GetChildObjectsRequestDto? data,
        CancellationToken cancellationToken)
    {
        // Items are appended in filterLinks order. The templated-state step near the end depends
        // on this, because it addresses result by the index of each link in filterLinks.
        var result = new List<TechObjectsTreeItemDto>();

        // A lookup that returns anything other than an ITechObject, null included, ends the
        // request with a 404 whose detail is empty.
        if (await _Repository.Objects.GetById(id, cancellationToken) is not ITechObject parentObject)
            return Problem(string.Empty, statusCode: StatusCodes.Status404NotFound);

        // Unknown stays in place when the context is not a technology. It is only compared with
        // Instance at the end.
        var parentTemplatedType = TechTemplatedType.Unknown;
        ITechObject ? technology = null;
        // The technology is the object named by the context's ObjectId, not the route parent. Its
        // templated type decides later whether templated states are attached.
        if (IsObjectTypeTechnology())
        {
            technology = await _Repository.Objects.GetById(
                _Repository.Context.ObjectId, cancellationToken);

            // A technology context whose object cannot be loaded fails with 404 before any link is
            // read.
            if (technology == null)
                return Problem(Resources.NotFoundTechnologyById, statusCode: StatusCodes.Status404NotFound);

            parentTemplatedType = await _Repository.TemplateManager.GetTechnologyTemplatedType(
                technology, cancellationToken);
        }

        IReadOnlyList<ITechObjectsLink> links;
        // A positive RuleId in the dynamic-mode settings switches the link source to dynamic
        // links. Those links may be ITechObjectsDynamicLink, whose status is copied into the item
        // further down.
        if (_Repository.Context.DynamicModeSettings.RuleId > 0)
        {
            links = await _Repository.ObjectsDynamicLinks.GetDynamicLinks(parentObject,
                null, null, TechObjectsTypesLinkDirection.ParentToChild, cancellationToken);
        }
        else
        {
            // Without a dynamic rule, the parent's own parent-to-child links are used.
            links = await parentObject.Links.GetAllByDirection(
                TechObjectsTypesLinkDirection.ParentToChild, cancellationToken);
        }

        // Links from either source pass through the configuration filter before any request filter
        // is applied.
        links = await _Repository.BatchOperations.FilterLinksByCurrentConfiguration(links, cancellationToken);
        // With no request filter, each link is paired with an empty string. All items then share
        // one group when sorting at the end.
        var filterLinks = new List<Tuple<ITechObjectsLink, string>>(links.Select(item => new Tuple<ITechObjectsLink, string>(item, string.Empty)));
        if (!string.IsNullOrEmpty(data?.Filter))
        {
            // The filter is split on ';', so "a;b" gives the parts "a" and "b". FilterLinks
            // returns pairs whose string becomes the item's Filter and its grouping key.
            filterLinks = _Repository.BatchOperations.FilterLinks(links, data.Filter.Split(';'));
        };

        // A null or empty pairing list returns 200 with an empty list.
        if (filterLinks == null || !filterLinks.Any())
            return Ok(result);

        // The constant holds several type names separated by ';'. Each name is trimmed, so "x; y"
        // yields "x" and "y".
        var linkOperTypes = _LINK_OPER_TYPES.Split(";")?.Select(item => item.Trim());

        // usesLinks starts empty, so the per-item assignment step is skipped unless the batch
        // query below returns something.
        IReadOnlyList<ITechObjectsLink>? usesLinks = new List<ITechObjectsLink>();
        // Uses links are fetched only when the parent itself is an instance of one of these types.
        if (linkOperTypes != null && linkOperTypes.Any() && parentObject.IsInstanceOfAny(linkOperTypes))
        {
            // Only children of these types are sent to the single batch query that follows.
            var operObjects = filterLinks
                .Where(item => item.Item1.Object2.IsInstanceOfAny(linkOperTypes))
                .Select(item => item.Item1.Object2)
                .ToList();

            if (operObjects.Any())
            {
                // One query covers both the oper link type and the template-oper link type,
                // parent-to-child, from all collected children. Each task then picks out its own
                // child's links.
                usesLinks = await _Repository.ObjectsStaticLinks.Find(operObjects,
                    new List<string> { _LINK_OPER_LINK_TYPE, _TEMPLATE_OPER_LINK_TYPE },
                    TechObjectsTypesLinkDirection.ParentToChild, cancellationToken);
            }
        }

        // The count starts and caps at Globals.BatchSize, so at most that many item tasks run at
        // once.
        var semaphore = new SemaphoreSlim(Globals.BatchSize, Globals.BatchSize);
        var tasks = new List<Task>();

        foreach (var link in filterLinks)
        {
            // Once BatchSize tasks are in flight, the loop waits here until a continuation
            // releases a slot.
            await semaphore.WaitAsync();

            // The item is built and added to result synchronously, which keeps result in
            // filterLinks order. Only the display name, the assigned ids and the dynamic status
            // are filled inside the task.
            var treeItemDto = new TechObjectsTreeItemDto
            {
                SourceObject = link.Item1.Object2.ToDto()
            };

            // LinkId is the key used later to attach Order values and to match attribute rows.
            treeItemDto.LinkId = link.Item1.Id;
            treeItemDto.ObjectsTypesLinkId = link.Item1.ObjectsTypesLink.Id;
            treeItemDto.Link = link.Item1.ToDto();

            // Filter is set only for a non-empty paired string; otherwise the item keeps the DTO's
            // default.
            if (!string.IsNullOrEmpty(link.Item2))
            {
                treeItemDto.Filter = link.Item2;
            }

            result.Add(treeItemDto);

            // The work runs through Task.Run. ContinueWith releases the semaphore whatever the
            // outcome of the work, so one item cannot hold a slot.
            tasks.Add(Task.Run(async () =>
            {
                string linkedDisplayName;
                var linkedObject = link.Item1.Object2;
                // The string from ToStringAsync replaces the DisplayName set by ToDto only when it
                // is non-empty.
                linkedDisplayName = await linkedObject.ToStringAsync();
                if (!string.IsNullOrEmpty(linkedDisplayName))
                {
                    treeItemDto.SourceObject.DisplayName = linkedDisplayName;
                }

                // Both checks pass only when the batch query above returned links and the oper
                // type list has names.
                if (usesLinks?.Any() is true && linkOperTypes?.Any() is true)
                {
                    if (linkedObject.IsInstanceOfAny(linkOperTypes))
                    {
                        // Keeps oper-type links that start at this child and end at a
                        // technology-type object. For example, child 7 with links 7→12
                        // (technology) and 7→15 (other type) gets [12].
                        treeItemDto.AssignedTechnologies = usesLinks
                            .Where(usesLink => usesLink.ObjectsTypesLink.LinkType.Name == _LINK_OPER_LINK_TYPE)
                            .Where(usesLink => usesLink.Object1.Id == linkedObject.Id && usesLink.Object2.IsInstanceOf(_COMMON_TECHNOLOGY_TYPE))
                            .Select(usesLink => usesLink.Object2.Id).ToList();
                    }

                    // This check is independent of the previous one. An operation-type child gets
                    // the ids of operation-type objects reached from it by template-oper links.
                    if (link.Item1.Object2.IsInstanceOf(_COMMON_OPERATION_TYPE))
                    {
                        treeItemDto.AssignedOperations = usesLinks
                            .Where(usesLink => usesLink.ObjectsTypesLink.LinkType.Name == _TEMPLATE_OPER_LINK_TYPE)
                            .Where(usesLink => usesLink.Object1.Id == linkedObject.Id && usesLink.Object2.IsInstanceOf(_COMMON_OPERATION_TYPE))
                            .Select(usesLink => usesLink.Object2.Id).ToList();
                    }
                }

                // Only dynamic links carry a mode status, so static links leave DynamicStatus
                // unset.
                if (link.Item1 is ITechObjectsDynamicLink dynamicLink)
                {
                    treeItemDto.DynamicStatus = dynamicLink.DynamicModeStatus.ToDto();
                }
            }).ContinueWith(_ => semaphore.Release()));
        }

        // The list holds the continuations, so this waits until every slot has been released and
        // every item has been filled, before orders are attached.
        await Task.WhenAll(tasks);

        // If no attribute type has this name, Order stays unset on every item and all items sort
        // last.
        var positionControlLinkAttributeType = _Repository.Model.AttributesTypes.GetByName(_POSITION_CONTROL_LINK_ATTR);
        if (positionControlLinkAttributeType != null)
        {
            var linksAttributes = await _Repository.BatchOperations.GetLinksAttributesValues(
                filterLinks.Select(link => link.Item1).ToList(), positionControlLinkAttributeType, cancellationToken);

            foreach (var attribute in linksAttributes)
            {
                // The row is matched by link id. A value that is not an IntegerValue gives a null
                // Order.
                result.First(item => item.LinkId == attribute.Link.Id)
                    .Order = (attribute?.Value as IntegerValue)?.Value;
            }
        }

        // In a technology context the list is built first; only then is the technology's own type
        // checked.
        if (IsObjectTypeTechnology())
        {
            // A null technology makes the comparison null, and null != true, so that case also
            // returns 422.
            if (technology?.IsInstanceOf(_COMMON_TECHNOLOGY_TYPE) != true)
            {
                return Problem(Resources.ThisObjectIsNotTechnology, statusCode: StatusCodes.Status422UnprocessableEntity);
            }

            // Templates that are not Instance return the sorted list without templated states.
            if (parentTemplatedType != TechTemplatedType.Instance)
            {
                // GroupBy keeps groups in the order their Filter first appears. Inside a group,
                // OrderBy sorts by Order, and a null or non-positive Order maps to int.MaxValue.
                // For example, orders 3, null, 1 come out as 1, 3, null; ties keep list order.
                return Ok(result.GroupBy(item => item.Filter)
                         .SelectMany(group => group.OrderBy(item => item.Order > 0 ? item.Order : int.MaxValue))
                         .ToList());
            }

            // States for all links are fetched in one call and read by link id.
            var templatedStates = await _Repository.TemplateManager.GetObjectsTemplatedStates(
                filterLinks.Select(item => item.Item1).ToList(), cancellationToken);

            foreach (var link in filterLinks)
            {
                // The position in filterLinks equals the position in result, because items were
                // appended in that order. A null state map sets every item to 0.
                var index = filterLinks.IndexOf(link);
                result[index].SourceObject.TemplatedState = templatedStates is null
                    ? 0
                    : (int)templatedStates[link.Item1.Id];
            }
        }

        // Non-technology contexts and instance templates share the same Filter-grouped,
        // Order-sorted output.
        return Ok(result.GroupBy(item => item.Filter)
                        .SelectMany(group => group.OrderBy(item => item.Order > 0 ? item.Order : int.MaxValue))
                        .ToList()); 
    }

    /// <summary>
    /// Метод создания объекта-потомка и связи с ним.
    /// </summary>
    /// <param name="context">Контекст</param>
    /// <param name="id">Id родительского объекта</param>
    /// <param name="data">Информация о создаваемом объекте</param>
    /// <param name="cancellationToken"></param>
    [HttpPost("create")]
    [Consumes("application/json")]
    [Produces("application/json")]
    [ProducesResponseType(StatusCodes.Status200OK)]
    [ProducesResponseType(StatusCodes.Status204NoContent)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status404NotFound)]
    [ProducesResponseType(typeof(ValidationProblemDetails), StatusCodes.Status422UnprocessableEntity)]
    public async Task<ActionResult<TechObjectsLinkDto>> CreateChildObject(
        [FromHeader(Name = TechDataContextFilter.HeaderName)] TechDataContextDto context,
        [FromRoute] int id, [FromBody] CreateChildObjectRequestDto data, CancellationToken cancellationToken)
    {
        // The parent must exist before type checks, because the link-type match below uses its
        // type id.
        if (await _Repository.Objects.GetById(id, cancellationToken) is not ITechObject parentObject)
        {
            return Problem(Resources.NotFoundObjectById, statusCode: StatusCodes.Status404NotFound);
        }

        // Errors are collected, not returned one at a time. A request with both a wrong type and a
        // wrong link type reports both errors, both under the TypeId key.
        var modelState = new ModelStateDictionary();
        var type = _Repository.Model.ObjectsTypes.FirstOrDefault(item => item.Id == data.TypeId);
        if (type == null)
        {
            modelState.AddModelError(nameof(data.TypeId), Resources.NotFoundTypeById);
        }

        // A valid type link must have the requested link type, the parent's type as its first
        // object type and the requested type as its second.
        var typesLink = _Repository.Model.ObjectsTypesLinks.FirstOrDefault(item =>
            item.LinkType.Id == data.LinkTypeId &&
            item.ObjectType1.Id == parentObject.Type.Id &&
            item.ObjectType2.Id == data.TypeId);
        if (typesLink == null)
        {
            modelState.AddModelError(nameof(data.TypeId), Resources.NotFoundLinkTypeById);
        }

        // Returning 422 here happens before any write, so a rejected request creates nothing.
        if (modelState.Any())
        {
            return ValidationProblem(modelState);
        }

        // Both typesLink and type are non-null from here on, because any lookup failure returned
        // above.
        if (await CheckLinkedOperationForMarker(parentObject, typesLink!, cancellationToken))
        {
            return ValidationProblem(Resources.AddObjectRestrictedByModelSettings);
        }

        // An object of the same type with the same name is rejected before creation.
        if (await _Repository.Objects.Exists(type!, data.Name, cancellationToken))
        {
            return ValidationProblem(Resources.SimilarObjectAlreadyExistsInDatabase);
        }

        ITechObjectsLink? link = null;
        ITechObject? technology = null;
        var parentTemplatedType = TechTemplatedType.Unknown;
        // Unlike GetAll, a technology context here checks the technology's type before anything is
        // created.
        if (IsObjectTypeTechnology())
        {
            technology = await _Repository.Objects.GetById(
                _Repository.Context.ObjectId, cancellationToken);

            if (technology == null)
                return Problem(Resources.NotFoundTechnologyById, statusCode: StatusCodes.Status404NotFound);

            if (!technology.IsInstanceOf(_COMMON_TECHNOLOGY_TYPE))
            {
                return Problem(Resources.ThisObjectIsNotTechnology, statusCode: StatusCodes.Status422UnprocessableEntity);
            }

            // A one-element list is sent, and the first entry is taken. A null or empty answer
            // falls back to the enum's default.
            parentTemplatedType = (await _Repository.TemplateManager.GetTechnologiesTemplatedTypes(
                new List<ITechObject> { technology }, cancellationToken))?.FirstOrDefault() ?? default;
        }

        // The template manager handles the creation only when a technology was found and its
        // templated type is not the default.
        if (technology != null && parentTemplatedType != default)
        {
            // When Create does not return an ITechObject, the request ends with 204 and no link.
            if (await _Repository.Objects.Create(type!, data.Name, cancellationToken) is not ITechObject child)
            {
                return NoContent();
            }

            // Besides the link, the manager returns variative links, which the renumbering call
            // below also receives.
            var creationResult = await _Repository.TemplateManager.AddChildObject(
                technology, parentObject, child, typesLink!.LinkType, cancellationToken);

            link = creationResult.Link;

            if (link is null)
            {
                return NoContent();
            }
            // The new link's order is set with null before the children are renumbered under the
            // request filter.
            await link.SetOrder(null, cancellationToken);

            await _Repository.TemplateManager.RenumerateLink(parentObject, link, creationResult.VariativeLinks,
                data.Filter, cancellationToken);
        }
        else
        {
            if (await _Repository.Objects.Create(type!, data.Name, cancellationToken) is not ITechObject child)
            {
                return NoContent();
            }

            // Outside a templated technology, the link is created directly on the parent with the
            // matched link type.
            link = await parentObject.Links.Create(child, typesLink!.LinkType, cancellationToken);
            if (link is null)
            {
                return NoContent();
            }
            await link.SetOrder(null, cancellationToken);

            // The parent's children are renumbered under the same filter the client sent.
            await parentObject.RenumerateChildren(data.Filter, cancellationToken);
        }

        // With no filter, the new link is always returned.
        if (string.IsNullOrEmpty(data.Filter))
        {
            return Ok(link.ToDto());
        }

        // Each ';' part is parsed, and the link is returned if it fits any part. For example, with
        // "A;B" where only B fits, the response is 200; if neither fits, it is 204 even though the
        // object and link were created.
        if (data.Filter.Split(';').Select(TechObjectsTreeModelItemFilter.Parse).Any(f => LinkFitsFilter(link, f)))
        {
            return Ok(link.ToDto());
        }
        return NoContent();
    }

    /// <summary>
    /// Метод создания объекта-потомка.
    /// </summary>
    /// <param name="context">Контекст</param>
    /// <param name="id">Id родительского объекта</param>
    /// <param name="data">Информация о создаваемом объекте</param>
    /// <param name="cancellationToken"></param>
    [HttpPost("create-copy")]
    [Consumes("application/json")]
    [Produces("application/json")]
    [ProducesResponseType(StatusCodes.Status200OK)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status404NotFound)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status422UnprocessableEntity)]

    public async Task<ActionResult<IReadOnlyList<CopyObjectResponseDto>>> CreateCopy(
        [FromHeader(Name = TechDataContextFilter.HeaderName)] TechDataContextDto context,
        [FromRoute] int id, [FromBody] CopyObjectsRequestDto data, CancellationToken cancellationToken)
    {
        // The route id is the new parent for every object in the batch.
        if (await _Repository.Objects.GetById(id, cancellationToken) is not ITechObject parentObj)
        {
            return Problem(Resources.NotFoundParentObjectById, statusCode: StatusCodes.Status404NotFound);
        }

        var results = new List<CopyObjectResponseDto>();
        // Items are processed in request order. A missing link or type link records an error on
        // that item and the loop moves on, but a marker block or a technology failure returns at
        // once, after earlier items were already copied.
        foreach (var copyData in data.Objects)
        {
            var resultDto = new CopyObjectResponseDto();

            var link = await _Repository.ObjectsLinks.GetById(copyData.LinkId, cancellationToken);
            // The source link must exist, and its child must be the object the request names.
            if (link == null || link.Object2.Id != copyData.ObjectId)
            {
                resultDto.Link = null;
                resultDto.ErrorsMessages.Add(string.Format(Resources.FailedToCreateObjectCopy, Resources.SeveralObjectsDontExistsInCurrentProject));
                results.Add(resultDto);
            }
            else
            {
                var child = link.Object2;
                // The type link is looked up for the new parent's type, the child's type and the
                // source link's link type, parent-to-child; the first match is used.
                var typesLink = _Repository.Model.ObjectsTypesLinks.Find(parentObj.Type.Id, child.Type.Id, link.ObjectsTypesLink.LinkType.Id, TechObjectsTypesLinkDirection.ParentToChild)?.FirstOrDefault();
                if (typesLink is null)
                {
                    resultDto.Link = null;
                    resultDto.ErrorsMessages.Add(string.Format(Resources.FailedToCreateObjectCopy, Resources.CannotAddLinkByThisTypeToObjects));
                    results.Add(resultDto);
                }
                else
                {
                    // The lock-marker check is made against the new parent, not the source parent.
                    if (await CheckLinkedOperationForMarker(parentObj, typesLink, cancellationToken))
                    {
                        return Problem(Resources.CopyObjectRestrictedByModelSettings, statusCode: StatusCodes.Status422UnprocessableEntity);
                    }

                    ITechObject? technology = null;
                    var parentTemplatedType = TechTemplatedType.Unknown;
                    // The technology is resolved again for each item, in the same way as in
                    // CreateChildObject.
                    if (IsObjectTypeTechnology())
                    {
                        technology = await _Repository.Objects.GetById(
                            _Repository.Context.ObjectId, cancellationToken);

                        if (technology == null)
                            return Problem(Resources.NotFoundTechnologyById, statusCode: StatusCodes.Status404NotFound);

                        if (!technology.IsInstanceOf(_COMMON_TECHNOLOGY_TYPE))
                        {
                            return Problem(Resources.ThisObjectIsNotTechnology, statusCode: StatusCodes.Status422UnprocessableEntity);
                        }

                        parentTemplatedType = (await _Repository.TemplateManager.GetTechnologiesTemplatedTypes(
                            new List<ITechObject> { technology }, cancellationToken))?.FirstOrDefault() ?? default;
                    }

                    TechObjectCopyResult copyResult;
                    if (technology != null && parentTemplatedType != default)
                    {
                        var templatedCopyResult = await _Repository.TemplateManager.CreateCopy(
                            technology, parentObj, link, cancellationToken);

                        // Order reset and renumbering happen only when the templated copy produced
                        // a link.
                        if (templatedCopyResult?.Link is not null)
                        {
                            await templatedCopyResult.Link.SetOrder(null, cancellationToken);
                            await _Repository.TemplateManager.RenumerateLink(parentObj, templatedCopyResult.Link,
                                    templatedCopyResult.VariativeLinks, data.Filter, cancellationToken);
                        }

                        // The templated result is wrapped in the same shape as a plain copy.
                        // Missing parts stay null, and descriptions default to an empty list.
                        copyResult = new TechObjectCopyResult
                        {
                            Object = templatedCopyResult?.Object,
                            Link = templatedCopyResult?.Link,
                            Descriptions = templatedCopyResult?.Descriptions ?? new List<string>()
                        };
                    }
                    else
                    {
                        // A plain copy is set to null order and renumbered only when a link came
                        // back.
                        copyResult = await _Repository.Objects.CreateCopy(parentObj, link, true, cancellationToken);

                        if (copyResult?.Link is not null)
                        {
                            await copyResult.Link.SetOrder(null, cancellationToken);
                            await parentObj.RenumerateChildren(data.Filter, cancellationToken);
                        }
                    }

                    // The link, the object id and the descriptions are each copied only when
                    // present, so a partial copy still reports what was made.
                    if (copyResult?.Link != null)
                    {
                        resultDto.Link = copyResult.Link.ToDto();
                    }

                    if (copyResult?.Object != null)
                    {
                        resultDto.ObjectId = copyResult.Object.Id;
                    }
                    // Descriptions from the copy are reported as error messages for that item.
                    if (copyResult?.Descriptions.Count > 0)
                    {
                        resultDto.ErrorsMessages.AddRange(copyResult.Descriptions);
                    }

                    results.Add(resultDto);
                    technology = null;
                }
            }
        }
        // The response holds one entry per processed item, in request order.
        return Ok(results);
    }

    /// <summary>
    /// Метод перемещения объекта под нового родителя. Производит добавление новой связи с указанным объектом, а старую связь удаляет.
    /// </summary>
    /// <param name="id">Id текущего родительского объекта</param>
    /// <param name="movingObject">Данные о перемещаемом объекте</param>
    [HttpPost("add-moving")]
    [Consumes("application/json")]
    [Produces("application/json")]
    [ProducesResponseType(StatusCodes.Status200OK)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status404NotFound)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status422UnprocessableEntity)]
    public async Task<ActionResult<TechObjectsLinkDto?>> AddMoving([FromRoute] int id, [FromBody] MoveObjectRequestDto movingObject, CancellationToken cancellationToken)
    {
        // An empty path from the context object to the moved object is rejected with 422 before
        // any other lookup.
        if (!(await _Repository.ObjectsLinks.FindObjectsPath(_Repository.Context.ObjectId, movingObject.ObjectId, cancellationToken)).Any())
        {
            return Problem(Resources.ProhibitedMovementBetweenProjects, statusCode: StatusCodes.Status422UnprocessableEntity);
        }

        // The old link is the one being replaced. It must exist, and its child must be the object
        // being moved.
        ITechObjectsLink? oldLink = await _Repository.ObjectsLinks.GetById(movingObject.LinkId, cancellationToken);
        if (oldLink == null)
        {
            return Problem(Resources.NotFoundLinkById, statusCode: StatusCodes.Status404NotFound);
        }

        ITechObject? parentObj = await _Repository.Objects.GetById(id, cancellationToken);
        if (parentObj == null)
        {
            return Problem(Resources.NotFoundParentObjectById, statusCode: StatusCodes.Status404NotFound);
        }

        var movingObj = oldLink.Object2;
        // The request's ObjectId must equal the old link's child, so a mismatched link id and
        // object id are rejected.
        if (movingObj.Id != movingObject.ObjectId)
        {
            return Problem(Resources.ThisLinkNotApplyToMovingObject, statusCode: StatusCodes.Status422UnprocessableEntity);
        }

        // The type link is chosen for the new parent's type, the moved object's type and the old
        // link's link type.
        var typesLink = _Repository.Model.ObjectsTypesLinks.Find(parentObj.Type.Id, movingObj.Type.Id, oldLink.ObjectsTypesLink.LinkType.Id, TechObjectsTypesLinkDirection.ParentToChild)?.FirstOrDefault();
        if (typesLink is null)
        {
            return Problem(Resources.CannotAddLinkByThisTypeToObjects, statusCode: StatusCodes.Status422UnprocessableEntity);
        }

        // A blocked target returns before any link is created.
        if (await CheckLinkedOperationForMarker(parentObj, typesLink, cancellationToken))
        {
            return Problem(Resources.MoveObjectRestrictedByModelSettings, statusCode: StatusCodes.Status422UnprocessableEntity);
        }

        // Attributes are read from the old link before anything changes, so they can be copied to
        // the new link while the old one still exists.
        var attributes = await oldLink.Attributes.GetAll(cancellationToken);
        // The new link is created before the try, so its id is available to the cleanup in the
        // catch.
        var newLink = await parentObj.Links.Create(movingObj, typesLink.LinkType, cancellationToken);
        var oldLinkDeleted = false;

        try
        {
            if (attributes != null)
            {
                // Attributes whose Id is -1 are left out of the copy.
                await newLink.CopyAttributesValues(attributes.Where(item => item.Id != -1).ToList(), cancellationToken);
            }

            // Steps run in order: copy attributes, set order to null, delete the old link, record
            // the deletion, renumber. The flag becomes true only after the delete call returns.
            await newLink.SetOrder(null, cancellationToken);
            await _Repository.ObjectsLinks.DeleteById(oldLink.Id, cancellationToken);
            oldLinkDeleted = true;
            await parentObj.RenumerateChildren(movingObject.Filter, cancellationToken);
        }
        catch (Exception exp)
        {
            // On failure the new link is removed only while the old one still stands, so the
            // object always keeps one of them.
            if (!oldLinkDeleted)
                await _Repository.ObjectsLinks.DeleteById(newLink.Id, cancellationToken);
            // Any failure in the steps above becomes a 422 carrying the exception message.
            return Problem(exp.Message, statusCode: StatusCodes.Status422UnprocessableEntity);
        }

        return Ok(newLink.ToDto());
    }

    /// <summary>
    /// Выполняет перенумерацию объектов-потомков.
    /// </summary>
    /// <param name="context">Контекст</param>
    /// <param name="id">Id родительского объекта</param>
    /// <param name="data">Информация о перенумеровываемых объектах</param>
    /// <param name="cancellationToken"></param>
    [HttpPost("renumerate")]
    [Consumes("application/json")]
    [Produces("application/json")]
    [ProducesResponseType(StatusCodes.Status200OK)]
    [ProducesResponseType(StatusCodes.Status204NoContent)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status404NotFound)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status422UnprocessableEntity)]
    public async Task<ActionResult> RenumerateChildren(
        [FromHeader(Name = TechDataContextFilter.HeaderName)] TechDataContextDto context,
        [FromRoute] int id, [FromBody] RenumerateChildObjectsRequestDto data, CancellationToken cancellationToken)
    {
        // The parent decides which numerators apply when none is named, and whose links are
        // renumbered.
        if (await _Repository.Objects.GetById(id, cancellationToken) is not ITechObject parentObject)
        {
            return Problem(Resources.NotFoundParentObjectById, statusCode: StatusCodes.Status404NotFound);
        }

        IReadOnlyList<ITechNumerator> listNumerators;
        // A given NumeratorId restricts work to that one numerator. Otherwise every numerator
        // suitable for the parent's type is used.
        if (data?.NumeratorId != null)
        {
            // Выбрана конкретная нумерация
            var targetNumerator = _Repository.Model.Numerators.GetById(data.NumeratorId.Value);
            if (targetNumerator == null)
            {
                return Problem(Resources.NotFoundNumeratorById, statusCode: StatusCodes.Status404NotFound);
            }
            listNumerators = new List<ITechNumerator> { targetNumerator };
        }
        else
        {
            // Пересчёт для потомков
            listNumerators = _Repository.Model.Numerators.GetSuitableNumerators(parentObject.Type);
        }

        // With no numerator to apply, the request ends with 204 before any link is read.
        if (listNumerators.Count == 0)
            return NoContent();

        // Links are read parent-to-child. A parent with no children also gets 204.
        var links = await _Repository.ObjectsLinks.GetObjectLinks(parentObject,
            TechObjectsTypesLinkDirection.ParentToChild, cancellationToken);

        if (links.Count == 0)
            return NoContent();

        // If no attribute type has this name, the dictionary stays empty and SortLinks gets no
        // positions.
        var attributeType = _Repository.Model.AttributesTypes.GetByName(_POSITION_CONTROL_LINK_ATTR);
        var attributesByLinkId = new Dictionary<int, ITechObjectsLinkAttribute>();

        if (attributeType != null)
        {
            var attributes = await _Repository.BatchOperations.GetLinksAttributesValues(
                        links, attributeType, cancellationToken);

            // ToDictionary needs one attribute row per link id; a repeated id throws.
            attributesByLinkId = attributes.ToDictionary(
                attribute => attribute.Link.Id,
                attribute => attribute);
        }

        // Only links that have a row get a position, and a value that is not an IntegerValue maps
        // to null. For example, links 4 and 9 with only 4 having value 2 give {4: 2}.
        var positionsInLinks = attributesByLinkId.Any()
            ? links.Where(item => attributesByLinkId.ContainsKey(item.Id))
                    .ToDictionary(item => item.Id, item => (attributesByLinkId[item.Id].Value as IntegerValue)?.Value)
            : new Dictionary<int, int?>();

        // The filter may be null here, because data is checked with ?. above.
        var sortedLinks = _Repository.BatchOperations.SortLinks(links, data?.Filter, positionsInLinks);

        try
        {
            // Any exception from the batch renumbering is turned into a 422 carrying its message.
            await _Repository.BatchOperations.RenumerateLinks(
                sortedLinks, listNumerators, cancellationToken);
        }
        catch(Exception exp)
        {
            return Problem(exp.Message, statusCode: StatusCodes.Status422UnprocessableEntity);
        }
        
        return Ok();
    }

    /// <summary>
    /// Выполняет перепорядочивание объектов в таблице.
    /// </summary>
    /// <param name="context">Контекст</param>
    /// <param name="id">Id родительского объекта</param>
    /// <param name="data">Информация о перепорядочиваемых объектах</param>
    /// <param name="cancellationToken"></param>
    [HttpPost("reorder")]
    [Consumes("application/json")]
    [Produces("application/json")]
    [ProducesResponseType(StatusCodes.Status200OK)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status404NotFound)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status422UnprocessableEntity)]
    [Obsolete("Временный метод пока у ЛОЦМАН не появится свойство связи Order.")]
    public async Task<ActionResult<List<ReorderChildObjectsResponseDto>>> ReorderChildObjects([FromRoute] int id,
        [FromBody] ReorderChildObjectsRequestDto data, CancellationToken cancellationToken)
    {
        // A missing parent returns 404 with an empty detail.
        if (await _Repository.Objects.GetById(id, cancellationToken) is not ITechObject parentObject)
        {
            return Problem(string.Empty, statusCode: StatusCodes.Status404NotFound);
        }

        // Only the parent's own static links are read here; there is no dynamic-rule branch and no
        // configuration filter, unlike GetAll.
        IReadOnlyList<ITechObjectsLink> links = await parentObject.Links.GetAllByDirection(
                TechObjectsTypesLinkDirection.ParentToChild, cancellationToken);

        var groupDictionary = new Dictionary<int, string>();

        var result = new List<ReorderChildObjectsResponseDto>();
        // Links are paired with filter strings exactly as in GetAll.
        var filterLinks = new List<Tuple<ITechObjectsLink, string>>(links.Select(item => new Tuple<ITechObjectsLink, string>(item, string.Empty)));
        if (!string.IsNullOrEmpty(data?.Filter))
        {
            filterLinks = _Repository.BatchOperations.FilterLinks(links, data.Filter.Split(';'));
        };
        // A null or empty pairing list returns 200 with an empty list.
        if (filterLinks == null || !filterLinks.Any())
            return Ok(result);
        var positionControlLinkAttributeType = _Repository.Model.AttributesTypes.GetByName(_POSITION_CONTROL_LINK_ATTR);

        // Without the position attribute type, every filtered link is returned with only its id,
        // and nothing is written.
        if (positionControlLinkAttributeType == null)
        {
            return Ok(filterLinks.Select(link => new ReorderChildObjectsResponseDto
            {
                LinkId = link.Item1.Id
            }).ToList());
        }

        // Values are fetched for all links, but only filtered links are placed in result.
        var linksAttributes = await _Repository.BatchOperations.GetLinksAttributesValues(
                    links, positionControlLinkAttributeType, cancellationToken);
        
        // A link without a row, or with a non-integer value, gets a null Order.
        foreach (var linkId in filterLinks.Select(item => item.Item1.Id))
        {
            var attribute = linksAttributes.FirstOrDefault(item => item.Link.Id == linkId);
            result.Add(new ReorderChildObjectsResponseDto()
            {
                LinkId = linkId,
                Order = (attribute?.Value as IntegerValue)?.Value,
            });
        }

        // Maps each link id to its filter string for grouping. Each link id must appear once in
        // filterLinks, or ToDictionary throws.
        groupDictionary = filterLinks.ToDictionary(tuple => tuple.Item1.Id, tuple => tuple.Item2);

        // Grouping and sorting match GetAll, so positions are given in the order the list view
        // shows.
        result = result.GroupBy(item => groupDictionary.ContainsKey(item.LinkId) ? groupDictionary[item.LinkId] : null)
            .SelectMany(group => group.OrderBy(item => item.Order > 0 ? item.Order : int.MaxValue)).ToList();

        // i is the next position, starting at 1. For example, orders 1, 5, null become 1 (kept), 2
        // and 3, and only the last two are queued for writing.
        int i = 1;
        var updatedAttributes = new List<(ITechObjectsLinkAttribute, ComplexValue)>();
        foreach (var item in result)
        {
            var link = links.FirstOrDefault(link => link.Id == item.LinkId);
            if (link is null)
            {
                continue;
            }

            // The attribute type is taken from the link's own type-link definition. A link whose
            // definition lacks it is skipped and does not use a number.
            var attributeType = link.ObjectsTypesLink.Attributes.FirstOrDefault(attr => attr.AttributeType.Name == _POSITION_CONTROL_LINK_ATTR)?.AttributeType;
            if (attributeType is null)
            {
                continue;
            }

            // An item already at the expected position is not rewritten, but it still consumes the
            // number.
            if (item.Order == i)
            {
                i++;
                continue;
            }

            var attribute = await link.Attributes.GetByType(
                attributeType, cancellationToken);

            // When the link has no attribute of this type, i is not advanced and the item's Order
            // stays unchanged.
            if (attribute is not null)
            {
                // The factory builds a value for the attribute's value type, which is then cast to
                // IntegerValue to store i.
                var value = Welletec.ComplexValues.ComplexValueFactory.CreateByType(attributeType.ValueType);
                ((IntegerValue)value).Value = i;

                updatedAttributes.Add((attribute, value));
                item.Order = i;

                i++;
            }
        }

        // All changes are written in one batch after the loop; the list may be empty.
        await _Repository.BatchOperations.UpdateLinksAttributes(updatedAttributes, cancellationToken);

        // Renumbering runs only when numerators suit the parent's type.
        var numerators = _Repository.Model.Numerators.GetSuitableNumerators(parentObject.Type);
        if (numerators is not null && numerators.Count > 0)
        {
            // The links are passed in the new result order, limited to the filtered links.
            var filterLinksDictionary = filterLinks.ToDictionary(tuple => tuple.Item1.Id, tuple => tuple.Item1);
            var renumerateLinks = result.Where(item => filterLinksDictionary.ContainsKey(item.LinkId))
                .Select(item => filterLinksDictionary[item.LinkId]).ToList();

            try
            {
                await _Repository.BatchOperations.RenumerateLinks(
                    renumerateLinks, numerators, cancellationToken);
            }
            catch (Exception exp)
            {
                // Attribute updates are already written by this point. A renumbering failure only
                // returns 422 with the message.
                return Problem(exp.Message, statusCode: StatusCodes.Status422UnprocessableEntity);
            }
        }

        // The response carries each filtered link with its Order after the rewrite.
        return Ok(result);
    }

    /// <summary>
    /// Выполняет проверку выполнения условия фильтра для связи
    /// </summary>
    /// <returns></returns>
    private static bool LinkFitsFilter(ITechObjectsLink link, TechObjectsTreeModelItemFilter filter)
    {
        // None, and any value not listed below, match nothing. ObjectTypes tests only the type id
        // of the child (Object2).
        switch (filter.Type)
        {
            case TechObjectsTreeModelItemFilterType.None:
                return false;
            case TechObjectsTreeModelItemFilterType.ObjectTypes:
                return filter.TypesIds.Contains(link.Object2.Type.Id);
            case TechObjectsTreeModelItemFilterType.LinkType:
                // A link passes only when its link type id is equal to the filter's link id and its
                // child object's type id is among the filter's type ids.
                return link.ObjectsTypesLink.LinkType.Id == filter.LinkId && filter.TypesIds.Contains(link.Object2.Type.Id);
            default:
                return false;
        }
    }

    /// <summary>
    /// Проверяет наличие у типа связи маркера блокировки связи ТТП с операцией.
    /// </summary>
    private static bool CheckExistingTtpOperLinkLockMarker(ITechObjectsTypesLink typesLink)
    {
        // Returns true as soon as any marker on the type link has exactly this type name.
        return typesLink.Markers.Any(t => t.Type.Name == "ttpOperLinkLock");
    }

    /// <summary>
    /// Проверяет, что тип объекта, с которым он в данный момент работает, является технологией или является производным от технологии.
    /// </summary>
    private bool IsObjectTypeTechnology()
    {
        // The context's TypeId is resolved from the model, and an unknown id counts as not a
        // technology.
        var objectType = _Repository.Model.ObjectsTypes.GetById(_Repository.Context.TypeId);
        if (objectType is null)
        {
            return false;
        }

        // Returns false when the model has no type with the technology name; otherwise the result
        // comes from IsDerivedFrom.
        var technologyType = _Repository.Model.ObjectsTypes.GetByName(_COMMON_TECHNOLOGY_TYPE);
        return technologyType is not null && objectType.IsDerivedFrom(technologyType);
    }

    /// <summary>
    /// Проверяет нужно ли блокировать создание (копирование/перемещение) объекта связанного с ПТО
    /// </summary>
    private async Task<bool> CheckLinkedOperationForMarker(ITechObject parentObj, ITechObjectsTypesLink typesLink, CancellationToken cancellationToken)
    {
        // The check applies only when the parent is an operation-type object and the template-oper
        // link type constant is non-empty; otherwise nothing is blocked.
        if (parentObj.IsInstanceOf(_COMMON_OPERATION_TYPE) &&
            !string.IsNullOrEmpty(_TEMPLATE_OPER_LINK_TYPE))
        {
            // Keeps template-oper links that start at this parent and end at operation-type
            // objects, and collects their target ids.
            var linkedOperationIds = (await _Repository.ObjectsStaticLinks.Find(parentObj,
                    _TEMPLATE_OPER_LINK_TYPE, string.Empty, TechObjectsTypesLinkDirection.ParentToChild, cancellationToken))
                .Where(usesLink => usesLink.Object1.Id == parentObj.Id &&
                    usesLink.Object2.IsInstanceOf(_COMMON_OPERATION_TYPE)).Select(usesLink => usesLink.Object2.Id)
                    .ToList();

            // Blocks only when the parent has such linked operations and the target type link
            // carries the lock marker. A true result makes the calling actions return 422.
            if (linkedOperationIds.Any() &&
                CheckExistingTtpOperLinkLockMarker(typesLink))
            {
                return true;
            }
        }

        return false;
    }
}
