/*
 * Serves authorized POST endpoints under /api/objects/{id} that work on one object from the
 * technology data repository: deleting it, reading its info and checkout, listing documents,
 * linked and parent objects, verifying it, creating versions, changing states and running type
 * functions. Each action loads what it needs through the injected repository, which also supplies
 * the model metadata, the caller's context (Context.ObjectId and Context.TypeId) and the template
 * manager. Private helpers read that context to decide whether the caller works inside a
 * technology and whether that technology is an active or prototype template. That template type
 * switches deletion, document state and version creation over to template-manager calls. Three
 * constant fields are filled from the model in the constructor before any action runs.
 */
using System.Collections.Concurrent;
using System.ComponentModel.DataAnnotations;
using System.Net.Mime;
using System.Runtime.CompilerServices;
using Welletec.Common.Web.Swagger;
using Welletec.Vertical.Core;
using Welletec.Vertical.Web.Administration;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;

namespace Welletec.Vertical.Web.Server;

/// <summary>
/// Управляет объектами.
/// </summary>
[Route("/api/objects/{id:int}")]
[ApiController]
[Authorize]
[SwaggerTag("Object")]
public class ObjectController : ControllerBase
{
    /// <summary>
    /// Single gateway for objects, links, checkouts, model types, the current context and the
    /// template manager; every action and helper reads through it.
    /// </summary>
    private readonly ITechDataRepository _Repository;

    /// <summary>
    /// Starts empty and gets its value from the model's constants in the constructor; it names the
    /// technology type used by IsInstanceOf and ObjectsTypes.GetByName to recognise technology
    /// objects.
    /// </summary>
    [TechConstant] private readonly string _COMMON_TECHNOLOGY_TYPE = string.Empty;

    /// <summary>
    /// Link type name used with _COMMON_CHANGE_TYPE to find change objects linked backward to a
    /// technology when choosing which version segment to increase.
    /// </summary>
    [TechConstant] private readonly string _COMMON_OBJECT_CHANGE_LINK_TYPE = string.Empty;

    /// <summary>
    /// Object type name of those change objects; used only together with
    /// _COMMON_OBJECT_CHANGE_LINK_TYPE in the change-link search.
    /// </summary>
    [TechConstant] private readonly string _COMMON_CHANGE_TYPE = string.Empty;

    /// <inheritdoc />
    public ObjectController(ITechDataRepository repository)
    {
        // Must be assigned before the next line, which reads the model through this field.
        _Repository = repository;
        // Fills the fields marked TechConstant on this instance, so every action sees the model's
        // values rather than the empty initial strings.
        _Repository.Model.Constants.FillConstantFieldsValues(this);
    }

    /// <summary>
    /// Удаляет объект.
    /// </summary>
    /// <param name="context">Контекст карточки технологии, из которой вызван метод.</param>
    /// <param name="id">Идентификатор удаляемого объекта.</param>
    /// <param name="data">Данные, необходимые для удаления объекта.</param>
    /// <response code="200"> Запрос успешно обработан.</response>
    /// <response code="404">Объекта или связи с данным идентификатором не существует.</response>
    /// <response code="422">
    /// <para>Объект имеет дочерние объекты.</para>
    /// </response>
    /// <returns>Результат выполнения запроса.</returns>
    [HttpPost("delete")]
    [Consumes(MediaTypeNames.Application.Json)]
    [Produces(MediaTypeNames.Application.Json)]
    [ProducesResponseType(StatusCodes.Status200OK)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status404NotFound)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status422UnprocessableEntity)]
    public async Task<ActionResult<DeleteObjectResponseDto>> DeleteObject([FromHeader(Name = DataTechnologyController.ContextHeaderName)] TechDataContextDto context, [FromRoute] int id, [FromBody] DeleteObjectRequestDto data, CancellationToken cancellationToken)
    {
        // Looked up first so an unknown id yields 404 before any link data is examined.
        var obj = await _Repository.Objects.GetById(id, cancellationToken);
        if (obj == null)
        {
            return Problem(Resources.NotFoundObjectById, statusCode: StatusCodes.Status404NotFound);
        }

        // With no link id, the object is standalone only if no parent is given; a parent id
        // without a link id gets 422, because the link to remove is unknown. Example: ParentId 5
        // and LinkId null returns LinkIdIsEmpty.
        if (data.LinkId == null)
        {
            if (data.ParentId == null)
            {
                // DeleteStandaloneObject throws UnprocessableEntityException instead of returning
                // when the object still has parents.
                return await DeleteStandaloneObject(obj, cancellationToken);
            }

            return Problem(Resources.LinkIdIsEmpty, statusCode: StatusCodes.Status422UnprocessableEntity);
        }

        // From here on the deletion acts on the link; obj served only for the 404 check above.
        var link = await _Repository.ObjectsLinks.GetById(data.LinkId.Value, cancellationToken);
        if (link == null)
        {
            return Problem(Resources.NotFoundLinkById, statusCode: StatusCodes.Status404NotFound);
        }

        // Throws InvalidOperationException when the context type is a technology type but the
        // context object is missing or not a technology.
        var templatedType = await GetTechnologyTemplatedTypeInContext(cancellationToken);
        TechObjectDeleteResultDto result;
        // Prototype technologies delete through the template manager; any other template type,
        // including None, uses the plain link deletion.
        if (templatedType == TechTemplatedType.Prototype)
        {
            result = await _Repository.TemplateManager.DeleteObjectFromPrototypeTechnology(link, cancellationToken);
        }
        else
        {
            result = await _Repository.Objects.Delete(link, true, cancellationToken);
        }

        // Runs after either deletion path, on the parent end (Object1) of the removed link,
        // passing the request's filter.
        await link.Object1.RenumerateChildren(data.Filter, cancellationToken);

        // Copies the deletion result field by field into the response; the action returns 200 even
        // when WasDelete is false and ErrorsMessages carries the reasons.
        return Ok(new DeleteObjectResponseDto { Object = result.Object, WasDelete = result.WasDelete, ErrorsMessages = result.ErrorsMessages });
    }

    /// <summary>
    /// Возвращает информацию об объекте в соответствии с информационной моделью (для разработчика).
    /// </summary>
    /// <param name="id">Идентификатор объекта.</param>
    /// <response code="200"> Запрос успешно обработан.</response>
    /// <response code="404">Объекта с данным идентификатором не существует.</response>
    /// <returns>Информация об объекте в соответствии с информационной моделью.</returns>
    [HttpPost("get-info")]
    [Consumes(MediaTypeNames.Application.Json)]
    [Produces(MediaTypeNames.Application.Json)]
    [ProducesResponseType(StatusCodes.Status200OK)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status404NotFound)]
    public async Task<ActionResult<TechObjectInfoDto>> GetObjectInfo([FromRoute] int id, CancellationToken cancellationToken)
    {
        // Unlike DeleteObject, the 404 here carries no detail message.
        var obj = await _Repository.Objects.GetById(id, cancellationToken);

        if (obj == null)
        {
            return Problem(statusCode: StatusCodes.Status404NotFound);
        }

        var objInfo = await obj.GetInfo(cancellationToken);
        // An object without info still answers 200, with an empty DTO rather than 404.
        if (objInfo == null)
        {
            return Ok(new TechObjectInfoDto());
        }

        var result = objInfo.ToDto();
        // The display name always comes from the object's Name, overriding whatever the info
        // mapping produced.
        result.DisplayName = obj.Name;
        return Ok(result);
    }

    /// <summary>
    /// Возвращает сессию разработки в которой заблокирован объект.
    /// </summary>
    /// <param name="id">Идентификатор объекта.</param>
    /// <response code="200"> Запрос успешно обработан.</response>
    /// <response code="404">Объекта с данным идентификатором не существует.</response>
    /// <returns>
    /// <para>Сессия, в которой объект заблокирован.</para>
    /// <para>Если объект не заблокирован, то Null.</para>
    /// </returns>
    [HttpPost("get-checkout")]
    [Consumes(MediaTypeNames.Application.Json)]
    [Produces(MediaTypeNames.Text.Plain)]
    [ProducesResponseType(StatusCodes.Status200OK)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status404NotFound)]
    public async Task<ActionResult<string?>> GetObjectCheckout([FromRoute] int id, CancellationToken cancellationToken)
    {
        // No object lookup is done, so an unknown object and an object with no checkout both
        // answer 200 with a null body; otherwise the checkout id is sent as text.
        var checkout = await _Repository.Checkouts.GetByObjectId(id, cancellationToken);
        return Ok(checkout?.Id.ToString());
    }

    /// <summary>
    /// Возвращает расширенную информацию о документах, связанных с объектом.
    /// </summary> 
    /// <param name="context">Контекст карточки технологии, из которой вызван метод.</param>
    /// <param name="id">Идентификатор объекта.</param>
    /// <response code="200">Запрос успешно обработан.</response>
    /// <response code="404">Объекта с данным идентификатором не существует.</response>
    /// <returns>Список связанных с объектом документов.</returns>
    [HttpPost("get-documents")]
    [Consumes(MediaTypeNames.Application.Json)]
    [Produces(MediaTypeNames.Application.Json)]
    [ProducesResponseType(StatusCodes.Status200OK)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status404NotFound)]
    public async Task<ActionResult<IReadOnlyList<TechObjectsTreeItemDto>>> GetObjectDocuments([FromHeader(Name = DataTechnologyController.ContextHeaderName)] TechDataContextDto context, [FromRoute] int id, CancellationToken cancellationToken)
    {
        var obj = await _Repository.Objects.GetById(id, cancellationToken);
        if (obj == null)
        {
            return Problem(statusCode: StatusCodes.Status404NotFound);
        }

        // Only forward links are read, so the documents are the child ends (Object2) of the
        // object's links.
        var links = await obj.Links.GetAllByDirection(TechObjectsTypesLinkDirection.Forward, cancellationToken);

        // Document types are those flagged IsDocument in the model; the filter compares Object2's
        // exact type id, so a type not itself flagged is excluded.
        var docTypes = _Repository.Model.ObjectsTypes.Where(item => item.IsDocument).Select(item => item.Id).ToList();
        links = links.Where(item => docTypes.Contains(item.Object2.Type.Id)).ToList();

        // A concurrent bag because worker tasks add to it in parallel; the returned order
        // therefore need not follow the order of links.
        var dtos = new ConcurrentBag<TechObjectsTreeItemDto>();

        // Returning early skips the context lookup, which can throw, when there are no documents.
        if (links.Count == 0)
        {
            return Ok(dtos.ToList());
        }

        var templatedType = await GetTechnologyTemplatedTypeInContext(cancellationToken);
        // Every link starts as None so the lookup inside the loop finds an entry for templates
        // other than Active.
        var templatedStates = new Dictionary<int, TechObjectTemplatedStates>();

        foreach (var link in links)
        {
            templatedStates.Add(link.Id, TechObjectTemplatedStates.None);
        }

        // For an Active technology the whole dictionary is replaced by the template manager's
        // result, so the lookup below then relies on that result holding an entry for every link
        // id.
        if (templatedType == TechTemplatedType.Active)
        {
            templatedStates = await _Repository.TemplateManager.GetObjectsTemplatedStates(links.ToList(), cancellationToken);
        }

        var tasks = new List<Task>();
        // Caps concurrent workers at Globals.BatchSize: the loop waits for a free slot before
        // starting each task and the continuation frees it. Example: with a batch size of 4 and 10
        // links, the fifth task starts only after one of the first four finishes.
        var semaphore = new SemaphoreSlim(Globals.BatchSize, Globals.BatchSize);

        // Получение ДД и свойств документа
        for (var i = 0; i < links.Count; i++)
        {
            await semaphore.WaitAsync();

            var link = links[i];
            // Read on the request thread before Task.Run and captured as an int, so workers never
            // touch the dictionary.
            var documentState = (int)templatedStates[link.Id];

            // ContinueWith releases the semaphore whether the worker succeeds, faults or is
            // cancelled; Unwrap hands back the worker task itself so WhenAll still sees its
            // failure.
            tasks.Add(Task.Run(async () =>
            {
                var result = new TechObjectsTreeItemDto
                {
                    SourceObject = link.Object2.ToDto(),
                    LinkId = link.Id,
                    ObjectsTypesLinkId = link.ObjectsTypesLink.LinkType.Id,
                    Link = link.ToDto(),
                };

                result.SourceObject.TemplatedState = documentState;

                // The asynchronous display text replaces the mapped name only when it is
                // non-empty.
                var displayName = await link.Object2.ToStringAsync();
                if (!string.IsNullOrEmpty(displayName))
                {
                    result.SourceObject.DisplayName = displayName;
                }

                dtos.Add(result);
                return;
            }, cancellationToken).ContinueWith(task => { semaphore.Release(); return task; }).Unwrap());
        }

        // A faulted worker makes this await throw, so the action fails instead of returning a
        // partial list.
        await Task.WhenAll(tasks);

        return Ok(dtos.ToList());
    }

    /// <summary> Возвращает список связей объекта с прочими объектами в том случае, если объекты и связи удовлетворяют условию из входных аргументов.</summary>
    /// <param name="id">Идентификатор объекта.</param>
    /// <param name="data">Входные данные.</param>
    /// <response code="200">Запрос успешно обработан.</response>
    /// <response code="404">Объекта с данным идентификатором не существует.</response>
    /// <returns>Список объектов-источников и их зависимостей.</returns>
    [HttpPost("get-linked-objects")]
    [Consumes(MediaTypeNames.Application.Json)]
    [Produces(MediaTypeNames.Application.Json)]
    [ProducesResponseType(StatusCodes.Status200OK)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status404NotFound)]
    public async Task<ActionResult<IReadOnlyList<TechObjectsLinkDto>>> GetObjectLinkedObjects([FromRoute] int id, [FromBody] GetLinkedObjectsRequestDto data, CancellationToken cancellationToken)
    {
        var obj = await _Repository.Objects.GetById(id, cancellationToken);
        if (obj == null)
        {
            return Problem(Resources.NotFoundObjectById, statusCode: StatusCodes.Status404NotFound);
        }

        // ReverseDirection both searches backward links and makes the filters below check Object1
        // instead of Object2.
        var linkDirection = data.ReverseDirection ? TechObjectsTypesLinkDirection.Backward : TechObjectsTypesLinkDirection.Forward;
        // The repository search is given the requested link types; object type and state filters
        // are applied afterwards in memory.
        var links = (await _Repository.ObjectsLinks.Find(new List<ITechObject> { obj }, data.LinksTypes, linkDirection, cancellationToken)).ToList();

        // When both filter lists are empty, every found link is returned unfiltered.
        if (data.ObjectsTypes.Any() || data.ObjectsStates.Any())
        {
            links = links.Where(link =>
            {
                var objectToCheck = data.ReverseDirection
                    ? link.Object1
                    : link.Object2;

                if (data.ObjectsTypes.Any())
                {
                    // The type filter passes if the object is an instance of any listed type; an
                    // object matching none is dropped before the state test.
                    if (!data.ObjectsTypes.Exists(objectType => objectToCheck.IsInstanceOf(objectType)))
                    {
                        return false;
                    }
                }

                // The state filter checks the state of the linked object, and an object without a
                // state always passes.
                return !data.ObjectsStates.Any() || objectToCheck.State == null || data.ObjectsStates.Contains(objectToCheck.State.Name);
            }).ToList();
        }

        // Links are mapped one to one to DTOs, keeping the order of the filtered list.
        return Ok(links.Select(item => item.ToDto()).ToList());
    }

    /// <summary> Возвращает список родительских объектов и связей с ними. </summary>
    /// <param name="id">Идентификатор объекта.</param>
    /// <response code="200">Запрос успешно обработан.</response>
    /// <response code="404">Объекта с данным идентификатором не существует.</response>
    /// <returns>Список объектов-источников и их зависимостей.</returns>
    [HttpPost("get-parents")]
    [Consumes(MediaTypeNames.Application.Json)]
    [Produces(MediaTypeNames.Application.Json)]
    [ProducesResponseType(StatusCodes.Status200OK)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status404NotFound)]
    public async Task<ActionResult<IReadOnlyList<TechObjectsTreeItemDto>>> GetParentObjects([FromRoute] int id, CancellationToken cancellationToken)
    {
        var obj = await _Repository.Objects.GetById(id, cancellationToken);
        if (obj == null)
        {
            return Problem(statusCode: StatusCodes.Status404NotFound);
        }

        // Backward links lead to parents, so the parent is Object1 of each link.
        var links = await obj.Links.GetAllByDirection(TechObjectsTypesLinkDirection.Backward, cancellationToken);
        var dtos = new List<TechObjectsTreeItemDto>();

        foreach (var link in links)
        {
            // Parents get the plain DTO name; no asynchronous display name is computed here,
            // unlike the document list.
            var dto = new TechObjectsTreeItemDto
            {
                SourceObject = link.Object1.ToDto(),
                LinkId = link.Id,
                ObjectsTypesLinkId = link.ObjectsTypesLink.LinkType.Id,
                Link = link.ToDto(),
            };

            dtos.Add(dto);
        }

        return Ok(dtos);
    }

    /// <summary>
    /// Runs the object's own verification and maps each message to a DTO; an unknown id returns
    /// 404.
    /// </summary>
    [HttpPost("verify")]
    [Consumes(MediaTypeNames.Application.Json)]
    [Produces(MediaTypeNames.Application.Json)]
    [ProducesResponseType(StatusCodes.Status200OK)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status404NotFound)]
    public async Task<ActionResult<IReadOnlyList<TechVerificationMessageDto>>> Verify([FromRoute] int id, CancellationToken cancellationToken)
    {
        var obj = await _Repository.Objects.GetById(id, cancellationToken);
        if (obj == null)
        {
            return Problem(statusCode: StatusCodes.Status404NotFound);
        }

        // VerifyAsync is given no cancellation token, so a cancelled request does not interrupt
        // verification.
        var verifyResult = await obj.VerifyAsync();   

        // Capacity preset to the message count since each message yields exactly one DTO.
        var dtos = new List<TechVerificationMessageDto>(verifyResult.Count);

        foreach (var result in verifyResult)
        {
            dtos.Add(ConvertDto(result));
        }

        return Ok(dtos);
    }
    
    /// <summary>
    /// Copies type, text and description; no other message fields reach the client.
    /// </summary>
    private static TechVerificationMessageDto ConvertDto(TechVerificationMessage from)
    {
        return new TechVerificationMessageDto
        {
            Type = from.Type,
            Text = from.Text,
            Description = from.Description,
        };
    }

    /// <summary>
    /// Создает новую или разрешает редактировать в редакторе существующую версию объекта.
    /// </summary>
    /// <param name="context">Контекст карточки технологии, из которой вызван метод.</param>
    /// <param name="id">Идентификатор объекта.</param>
    /// <param name="data">Данные, необходимые для создания версии объекта.</param>
    /// <response code="200">Запрос успешно обработан.</response>
    /// <response code="404">Объект узла либо объект связи с данным идентификатором не существует.</response>
    /// <response code="422">
    /// <para>Для выполнения операции необходимо закрыть все существующие редакторы для объекта либо выполнить операцию с опцией replace равной true.</para>
    /// <para>Входные аргументы не удовлетворяют условиям вызова метода.</para>
    /// </response>
    /// <returns>Данные созданной версии.</returns>
    [HttpPost("create-version")]
    [Consumes(MediaTypeNames.Application.Json)]
    [Produces(MediaTypeNames.Application.Json)]
    [ProducesResponseType(StatusCodes.Status200OK)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status404NotFound)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status422UnprocessableEntity)]
    public async Task<ActionResult<CreateVersionResponseDto>> CreateVersion([FromHeader(Name = DataTechnologyController.ContextHeaderName)] TechDataContextDto context, [Required][FromRoute] int id, [FromBody] CreateVersionRequestDto data, CancellationToken cancellationToken)
    {
        ITechObjectsLink? parentLink = null;
        var links = new List<ITechObjectsLink>();

        // When link ids are given, every id must be found, the links must form a valid hierarchy,
        // and a parent link from that set must come first. Example: ids [3, 7] with only 3 found
        // returns 404.
        if (data.LinksIds != null && data.LinksIds.Count > 0)
        {
            links = (await _Repository.ObjectsLinks.GetByIds(data.LinksIds, cancellationToken)).ToList();

            var foundIds = new HashSet<int>(links.Select(item => item.Id));
            if (!data.LinksIds.All(item => foundIds.Contains(item)))
            {
                return Problem(Resources.NotFoundLinkById, statusCode: StatusCodes.Status404NotFound);
            }

            // The hierarchy check runs on the links in the order GetByIds returned them, passing
            // false.
            if (!_Repository.BatchOperations.IsHierarchyValid(links, false))
            {
                return Problem(Resources.IncorrectSequenceOfLinks, statusCode: StatusCodes.Status422UnprocessableEntity);
            }

            // A parent link that is among the requested links is taken from the fetched list
            // instead of being loaded again.
            if (data.ParentLinkId != null && foundIds.Contains(data.ParentLinkId.Value))
            {
                parentLink = links.FirstOrDefault(item => item.Id == data.ParentLinkId.Value);
            }

            // Example: fetched links [10, 11] with ParentLinkId 11 returns 422, since the parent
            // link must be the first one.
            if (parentLink != null && parentLink.Id != links[0].Id)
            {
                return Problem(Resources.ThisLinkNotApplyToObject, statusCode: StatusCodes.Status422UnprocessableEntity);
            }
        }

        // A parent link outside the list, or with no list, is loaded on its own; if it is not
        // found, parentLink stays null and the object is loaded by id, without a 404 for the link.
        if (parentLink == null && data.ParentLinkId != null)
        {
            parentLink = await _Repository.ObjectsLinks.GetById(data.ParentLinkId.Value, cancellationToken);
        }

        // Through a parent link, the object is resolved by GetObjectWithLinkById, which throws
        // InvalidOperationException when the link does not lead to this id; that call sits before
        // the try block.
        var obj = await (parentLink != null
            ? GetObjectWithLinkById(id, parentLink, cancellationToken)
            : _Repository.Objects.GetById(id, cancellationToken));

        if (obj == null)
        {
            return Problem(Resources.NotFoundObjectById, statusCode: StatusCodes.Status404NotFound);
        }

        // Any exception from here on, including InvalidOperationException from
        // DetermineVersionSegmentIndexToIncrease or version creation, is answered with a problem
        // carrying its message and the default status 500.
        try
        {
            // Decided from the context's type id, not from the versioned object's own type.
            var isObjectTypeTechnology = IsObjectTypeTechnology();

            int versionSegmentIndexToIncrease;
            if (isObjectTypeTechnology) // Технология
            {
                // The technology is the context object, which may differ from the object being
                // versioned.
                var technology = await _Repository.Objects.GetById(_Repository.Context.ObjectId, cancellationToken);
                if (technology == null)
                {
                    return Problem(Resources.NotFoundTechnologyById, statusCode: StatusCodes.Status404NotFound);
                }

                if (!technology.IsInstanceOf(_COMMON_TECHNOLOGY_TYPE))
                {
                    return Problem(Resources.ThisObjectIsNotTechnology, statusCode: StatusCodes.Status422UnprocessableEntity);
                }

                // Passing the already loaded technology spares the helper a second lookup.
                versionSegmentIndexToIncrease = await DetermineVersionSegmentIndexToIncrease(technology, data.DefaultVersionSegmentIndex, cancellationToken);

                var templatedType = await _Repository.TemplateManager.GetTechnologyTemplatedType(technology, cancellationToken);
                // Active and prototype technologies create the version through the template
                // manager with the links and segment index; a technology whose template type is
                // None falls through to the ordinary creation below.
                if (templatedType == TechTemplatedType.Active || templatedType == TechTemplatedType.Prototype)
                {
                    var result = await _Repository.TemplateManager.CreateVersion(technology, templatedType, obj, parentLink, links, versionSegmentIndexToIncrease, cancellationToken);
                    return Ok(this.ConvertDto(result));
                }
            }
            else // Обычный объект
            {
                // With a null root the helper loads the context object itself and still throws
                // when it is missing or not a technology, so this path also requires a technology
                // context.
                versionSegmentIndexToIncrease = await DetermineVersionSegmentIndexToIncrease(null, data.DefaultVersionSegmentIndex, cancellationToken);
            }

            var createResult = await _Repository.Objects.CreateVersion(obj, links, versionSegmentIndexToIncrease, cancellationToken);
            // Only when the versioned object is the context technology itself are the numerators
            // of the new version reset to an empty set.
            if (isObjectTypeTechnology && obj.Id == _Repository.Context.ObjectId)
            {
                await createResult.TargetObject.Numerators.SetNumerators(Array.Empty<ITechNumerator>(), cancellationToken);
            }

            return Ok(this.ConvertDto(createResult));
        }
        catch (Exception ex)
        {
            return Problem(ex.Message);
        }
    }

    /// <summary> Возвращает список доступных состояний для объекта. </summary>
    /// <param name="id">Идентификатор объекта.</param>
    /// <returns>Список состояний объекта.</returns>
    [HttpPost("states/get-available")]
    [Consumes(MediaTypeNames.Application.Json)]
    [Produces(MediaTypeNames.Application.Json)]
    [ProducesResponseType(StatusCodes.Status200OK)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status404NotFound)]
    public async Task<ActionResult<IReadOnlyList<TechStateTypeDto>>> GetObjectAvailableStates([FromRoute] int id, CancellationToken cancellationToken)
    {
        var obj = await _Repository.Objects.GetById(id, cancellationToken);
        if (obj == null)
        {
            return Problem(statusCode: StatusCodes.Status404NotFound);
        }

        // Returns whatever states the object reports as available, mapped in order.
        var states = await obj.GetStates(cancellationToken);
        return Ok(states.Select(item => item.ToDto()).ToList());
    }

    /// <summary> Изменяет состояние объекта. </summary>
    /// <param name="id">Идентификатор объекта.</param>
    /// <param name="newState">Идентификатор нового состояния объекта.</param>
    [HttpPost("states/update")]
    [Consumes(MediaTypeNames.Application.Json)]
    [Produces(MediaTypeNames.Application.Json)]
    [ProducesResponseType(StatusCodes.Status204NoContent)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status404NotFound)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status422UnprocessableEntity)]
    public async Task<ActionResult> UpdateObjectState([FromRoute] int id, [FromBody] int newState, CancellationToken cancellationToken)
    {
        var obj = await _Repository.Objects.GetById(id, cancellationToken);
        if (obj == null)
        {
            return Problem(statusCode: StatusCodes.Status404NotFound);
        }

        // The state id is checked against the model first, so an unknown id gives 404 while a
        // known but unavailable one gives 422.
        var state = _Repository.Model.StatesTypes.GetById(newState);
        if (state == null)
        {
            return Problem(Resources.ThisStateNoInModel, statusCode: StatusCodes.Status404NotFound);
        }

        var availableStates = await obj.GetStates(cancellationToken);
        // Only states the object currently offers may be set; Contains compares the model's state
        // instance with the object's list.
        if (!availableStates.Contains(state))
        {
            return Problem(Resources.ObjectCannotChangedToThisState, statusCode: StatusCodes.Status422UnprocessableEntity);
        }

        // Success answers 204 with no body.
        await obj.ChangeState(state, cancellationToken);
        return NoContent();
    }

    /// <summary>
    /// Выполняет функцию объекта по имени.
    /// </summary>
    /// <param name="context">Контекст карточки технологии, из которой вызван метод.</param>
    /// <param name="id">Идентификатор объекта.</param>
    /// <param name="data">Данные, необходимые для вызова функции</param>
    /// <response code="404">Объект не найден.</response>
    /// <response code="200">Функция выполнена.</response>
    [HttpPost("type-functions/execute-by-name")]
    [Consumes(MediaTypeNames.Application.Json)]
    [Produces(MediaTypeNames.Application.Json)]
    [ProducesResponseType(StatusCodes.Status204NoContent)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status404NotFound)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status422UnprocessableEntity)]
    public async Task<ActionResult> ExecuteTypeFunctionByName([FromHeader(Name = DataTechnologyController.ContextHeaderName)] TechDataContextDto context, [FromRoute] int id, [FromBody] ExecuteTypeFunctionByNameRequestDto data, CancellationToken cancellationToken)
    {
        // A missing function name is answered with 404, not 422.
        if (string.IsNullOrEmpty(data.FunctionName))
        {
            return Problem(Resources.NoFunctionName, statusCode: StatusCodes.Status404NotFound);
        }

        ITechObject? obj = null;
        // Without a link id the object is found by id alone; with one, it is resolved through the
        // link, which may lead to a dynamic version of the object.
        if (!data.LinkId.HasValue)
        {
            obj = await _Repository.Objects.GetById(id, cancellationToken);
        }
        else
        {
            var link = await _Repository.ObjectsLinks.GetById(data.LinkId.Value, cancellationToken);
            // If the link id is not found, obj stays null and the 404 below answers.
            if (link != null)
            {
                try
                {
                    obj = await GetObjectWithLinkById(id, link, cancellationToken);
                }
                catch (Exception ex)
                {
                    // A link that does not lead to the requested id becomes a 422 with the
                    // helper's message.
                    return Problem(ex.Message, statusCode: StatusCodes.Status422UnprocessableEntity);
                }
            }
        }

        if (obj == null)
        {
            return Problem(Resources.NotFoundObjectById, statusCode: StatusCodes.Status404NotFound);
        }

        // A missing function gives 404 with a message formatted with the object name and the
        // requested function name.
        var func = obj.Functions.GetByName(data.FunctionName);
        if (func == null)
        {
            return Problem(string.Format(Resources.ObjectNoFunction, obj.Name, data.FunctionName), statusCode: StatusCodes.Status404NotFound);
        }

        // Execute takes no arguments or token, and any result it has is not returned; success
        // answers 204.
        await func.Execute();
        return NoContent();
    }

    /// <summary>
    /// !!!! ТОЛЬКО ДЛЯ ТЕСТИРОВАНИЯ, будет удален!!!
    /// Тестирует функционал TechVariativeData.
    /// </summary>
    /// <param name="id">Идентификатор объекта.</param>
    /// <response code="200">Функция выполнена.</response>
    /// <response code="404">Объект не найден.</response>
    [HttpPost("get-variative-data")]
    [Consumes(MediaTypeNames.Application.Json)]
    [Produces(MediaTypeNames.Application.Json)]
    [ProducesResponseType(StatusCodes.Status200OK)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status404NotFound)]
    [Obsolete("Служебный метод для тестирования функционала ТТП. Будет удален. ")]
    public async Task<ActionResult<TechObjectVariativeDataDto>> GetVariativeData([FromRoute] int id, CancellationToken cancellationToken)
    {
        // Checked only to answer 404; the variative data is requested by id.
        var objData = await _Repository.Objects.GetById(id, cancellationToken);
        if (objData == null)
        {
            return Problem(Resources.NotFoundObjectById, statusCode: StatusCodes.Status404NotFound);
        }

        // Asks for a single id and returns the first element of the result.
        var data = await _Repository.TemplateManager.GetObjectsVariativeData(new List<int> { id }, cancellationToken);
        return Ok(data[0].ToDto());
    }

    /// <summary>
    /// Возвращает состояние шаблонирования технологии.
    /// </summary>
    /// <returns>Состояние шаблонирования технологии.</returns>
    /// <exception cref="InvalidOperationException"></exception>
    private async Task<TechTemplatedType> GetTechnologyTemplatedTypeInContext(CancellationToken cancellationToken)
    {
        // Stays None when the context type is not a technology type, so callers then treat the
        // object as non-templated.
        TechTemplatedType templatedType = TechTemplatedType.None;

        if (IsObjectTypeTechnology())
        {
            var technology = await _Repository.Objects.GetById(_Repository.Context.ObjectId, cancellationToken);
            if (technology == null)
            {
                // A technology context type without a loadable context object is an error, not
                // None.
                throw new InvalidOperationException(Resources.NotFoundTechnologyById);
            }

            if (!technology.IsInstanceOf(_COMMON_TECHNOLOGY_TYPE))
            {
                throw new InvalidOperationException(Resources.ThisObjectIsNotTechnology);
            }

            templatedType = await _Repository.TemplateManager.GetTechnologyTemplatedType(technology, cancellationToken);
        }

        return templatedType;
    }

    /// <summary>
    /// Удаляет автономный объект
    /// </summary>
    /// <param name="obj">Автономный объект</param>
    /// <exception cref="UnprocessableEntityException"></exception>
    private async Task<DeleteObjectResponseDto> DeleteStandaloneObject(ITechObject obj, CancellationToken cancellationToken)
    {
        // Any backward link means the object still has a parent, and deletion is refused.
        if ((await obj.Links.GetAllByDirection(TechObjectsTypesLinkDirection.Backward, cancellationToken)).Any())
        {
            // The object name is HTML-encoded before being wrapped in bold tags, so markup inside
            // the name is shown as text in the message.
            throw new UnprocessableEntityException(string.Format(Resources.NeedLoodsmanForDelete, "<b>" + System.Net.WebUtility.HtmlEncode(obj.Name) + "</b>"));
        }

        // Deletes by id, passing true, and converts the repository result to the response shape.
        var result = await _Repository.Objects.Delete(obj.Id, true, cancellationToken);
        return new DeleteObjectResponseDto { Object = result.Object, WasDelete = result.WasDelete, ErrorsMessages = result.ErrorsMessages };
    }

    /// <summary>
    /// Проверяет, что объект относится к типу технологии.
    /// </summary>
    private bool IsObjectTypeTechnology()
    {
        // The context type id decides the answer; an unknown type id gives false rather than an
        // error.
        var objectType = _Repository.Model.ObjectsTypes.GetById(_Repository.Context.TypeId);
        if (objectType == null)
        {
            return false;
        }

        var commonTechType = _Repository.Model.ObjectsTypes.GetByName(_COMMON_TECHNOLOGY_TYPE);
        // False when the model lacks the common technology type; types derived from it also count
        // as technology types.
        return commonTechType != null && objectType.IsDerivedFrom(commonTechType);
    }

    /// <summary> Рассчитывает сегмент по умолчанию в версии для увеличения значения на 1. </summary>
    /// <param name="rootObject">Родительская технология.</param>
    /// <param name="defaultVersionSegmentIndex">Desktop-настройка по умолчанию.</param>
    /// <returns>Индекс сегмента.</returns>
    private async Task<int> DetermineVersionSegmentIndexToIncrease(ITechObject? rootObject, int defaultVersionSegmentIndex, CancellationToken cancellationToken)
    {
        // Segment indexes are 1-based; 1 is the fallback when neither the change check nor the
        // default setting picks one.
        var result = 1;

        var technology = rootObject ?? await _Repository.Objects.GetById(_Repository.Context.ObjectId, cancellationToken);
        if (technology == null)
        {
            throw new InvalidOperationException(Resources.NotFoundTechnologyById);
        }

        if (!technology.IsInstanceOf(_COMMON_TECHNOLOGY_TYPE))
        {
            throw new InvalidOperationException(Resources.ThisObjectIsNotTechnology);
        }

        // Only technologies with access above ReadOnly are compared with their parent version.
        if (technology.AccessLevel > TechObjectAccessLevel.ReadOnly)
        {
            // Change objects linked backward to the technology signal that a version differing
            // from its parent already exists.
            var changeLinks = await technology.Links.Find(_COMMON_OBJECT_CHANGE_LINK_TYPE, TechObjectsTypesLinkDirection.Backward, _COMMON_CHANGE_TYPE, cancellationToken);
            if (changeLinks.Any())
            {
                var parentVersion = await technology.GetParentVersion(cancellationToken);
                if (parentVersion != null)
                {
                    // Segments are compared position by position, treating a missing segment as 0,
                    // and the first differing position is returned 1-based. Example: parent "2.3"
                    // and current "2.4.1" differ at index 1, so 2 is returned.
                    var parentVersionSegments = TechnologyVersionSegments(parentVersion.Version);
                    var currentVersionSegments = TechnologyVersionSegments(technology.Version);

                    // When all positions match, such as "1.0" against "1", no index is returned
                    // and the default setting decides.
                    var maxCount = Math.Max(parentVersionSegments.Length, currentVersionSegments.Length);
                    for (var i = 0; i < maxCount; i++)
                    {
                        var parentSegment = i < parentVersionSegments.Length ? parentVersionSegments[i] : 0;
                        var currentSegment = i < currentVersionSegments.Length ? currentVersionSegments[i] : 0;

                        if (parentSegment != currentSegment)
                        {
                            return i + 1;
                        }
                    }
                }
            }
        }

        // Validated only when the change check above returned nothing; a value below 1 throws.
        if (defaultVersionSegmentIndex < 1)
        {
            throw new InvalidOperationException(Resources.WrongDefaultVersionSegmentIndex);
        }

        // Reads the model's configured segment count from custom model data under a fixed key.
        var versionSegmentsQuantity = await _Repository.CustomDataManager.GetModelCustomDataDictionary<int>(Guid.Parse("{9e9542a7-44ca-4237-8a98-38d2c655b240}"), cancellationToken);

        // A default beyond the configured count falls back to 1. Example: default 3 with a count
        // of 2 returns 1.
        if (defaultVersionSegmentIndex <= versionSegmentsQuantity)
        {
            result = defaultVersionSegmentIndex;
        }

        return result;

        // Splits the version on dots and parses each part; a non-numeric part makes int.Parse
        // throw FormatException, which CreateVersion turns into a problem.
        static int[] TechnologyVersionSegments(string version)
        {
            return version.Split('.').Select(number => int.Parse(number)).ToArray();
        }
    }

    /// <summary>
    /// InitialObject and Links may be null and then map to null; links are reduced to their ids.
    /// </summary>
    private CreateVersionResponseDto ConvertDto(TechObjectCreateVersionResult from)
    {
        return new CreateVersionResponseDto
        {
            InitialObject = from.InitialObject?.ToDto(),
            LinkIds = from.Links?.Select(item => item.Id).ToList(),
            TargetObject = from.TargetObject.ToDto(),
        };
    }

    /// <summary>
    /// Resolves which object a link leads to for the given id: the link's own target, or a dynamic
    /// version of it. Every mismatch throws InvalidOperationException, which callers turn into
    /// problem responses.
    /// </summary>
    private async Task<ITechObject> GetObjectWithLinkById(int id, ITechObjectsLink link, CancellationToken cancellationToken)
    {
        if (id == link.Object2.Id)
        {
            return link.Object2;
        }

        // Outside dynamic mode, only the link's own target is accepted.
        if (_Repository.Context.DynamicModeSettings.IsEmpty)
        {
            throw new InvalidOperationException(Resources.ThisLinkNotApplyToObject);
        }

        // The dynamic links of the parent end are queried with the link's type and target type
        // names, and the one with the same link id is taken.
        var dynamicLink = (await _Repository.ObjectsDynamicLinks.GetDynamicLinks(link.Object1, new List<string> { link.ObjectsTypesLink.LinkType.Name }, new List<string> { link.ObjectsTypesLink.ObjectType2.Name }, TechObjectsTypesLinkDirection.Forward, cancellationToken))
            .FirstOrDefault(item => item.Id == link.Id);

        if (dynamicLink == null)
        {
            throw new InvalidOperationException(Resources.ThisLinkNotApplyToObject);
        }

        // The resolved target must equal the id, appear among the dynamic version ids and satisfy
        // the dynamic rule. Example: link 8 with stored target 40 and id 41 passes only if dynamic
        // link 8 resolves to 41, lists 41 and satisfies the rule.
        if (dynamicLink.Object2.Id != id || !dynamicLink.DynamicModeStatus.VersionIds.Contains(id) || !dynamicLink.DynamicModeStatus.SatisfiesDynamicRule)
        {
            throw new InvalidOperationException(Resources.ThisLinkNotApplyToObject);
        }

        return dynamicLink.Object2;
    }
}
