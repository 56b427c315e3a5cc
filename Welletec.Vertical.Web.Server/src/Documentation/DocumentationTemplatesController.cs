/*
 * Exposes HTTP POST endpoints that list, find, create, update and delete documentation templates,
 * and read or replace a template's binary content and its attribute list. Reads go straight to the
 * documentation manager's templates repository or to the object store. Each write opens a
 * checkout, connects it, makes the change and applies it, and rejects it if any step throws.
 * Writes that target an existing object first check that it is of the template type and is not
 * already held by a checkout. Errors come back as ProblemDetails: mostly 500 carrying the
 * exception message, 404 for missing objects, and 400 for a denied delete.
 */
using System.Text.Json;
using Welletec.Common.Web.Swagger;
using Welletec.ComplexValues;
using Welletec.Vertical.Core;
using Welletec.Vertical.Core.Loodsman;
using Welletec.Vertical.Web.Administration;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using LoodsmanResources = Welletec.Vertical.Core.Loodsman.Resources;

namespace Welletec.Vertical.Web.Server.Documentation;

/// <summary>
/// Контроллер для управления шаблонами документации в базе данных Welletec.PLM.
/// </summary>
[Route("/api/documentation/templates")]
[ApiController]
[Authorize]
[SwaggerTag("Documentation templates")]
internal class DocumentationTemplatesController : ControllerBase
{
    /// <summary>
    /// Репозиторий данных тех. учёта.
    /// </summary>
    private readonly ITechDataRepository _Repository;

    /// <summary>
    /// Тип объекта тех. учета "Шаблон ТД".
    /// </summary>
    [TechConstant]
    private readonly string _REPORTS_TEMPLATE_TYPE = "Шаблон ТД";

    /// <summary>
    /// Тип объекта тех. учета "Атрибуты шаблона ТД".
    /// </summary>
    [TechConstant]
    private readonly string _REPORTS_TEMPLATE_ATTRIBUTES_ATTR = "Атрибуты шаблона ТД";

    /// <summary>
    /// Тип связи объектов тех. учета "Документ комплекта ТД".
    /// </summary>
    [TechConstant]
    private readonly string _REPORTS_REPORT_TYPE = "Документ комплекта ТД";

    /// <summary>
    /// Конструктор.
    /// </summary>
    /// <param name="repository">Репозиторий данных тех. учёта.</param>
    /// <exception cref="ArgumentNullException">Параметр <paramref name="repository"/> равен <c>null</c>.</exception>
    public DocumentationTemplatesController(ITechDataRepository repository)
    {
        // The repository is assigned before the constant fill below because that call reaches the
        // model through it; the [TechConstant] fields are passed in through this, and their
        // initializers are the values they hold unless the fill replaces them.
        _Repository = repository ?? throw new ArgumentNullException(nameof(repository));

        // Заполнение констант.
        _Repository.Model.Constants.FillConstantFieldsValues(this);
    }

    /// <summary>
    /// Получить список шаблонов отчетов.
    /// </summary>
    /// <param name="cancellationToken">Токен отмены.</param>
    /// <returns>Список шаблонов отчетов.</returns>
    [HttpPost("get-all")]
    [Consumes("application/json")]
    [Produces("application/json")]
    [ProducesResponseType(StatusCodes.Status200OK)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status500InternalServerError)]
    public async Task<ActionResult<List<TechReportTemplatesRepositoryEntryDto>>> GetReportTemplates(
        CancellationToken cancellationToken)
    {
        try
        {
            // Every repository entry is mapped to its DTO with ToDto, so the response list has one
            // element per entry in repository order.
            var entries = await _Repository.DocumentationManager.TemplatesRepository.GetAll(cancellationToken);
            return Ok(entries.Select(item => item.ToDto()).ToList());
        }
        catch (Exception ex)
        {
            // Nothing is changed by this read, so there is no checkout to roll back and any
            // failure is simply reported as 500 with the exception message.
            return Problem(ex.Message, statusCode: StatusCodes.Status500InternalServerError);
        }
    }

    /// <summary>
    /// Добавить шаблон документации.
    /// </summary>
    /// <param name="entryDto">Данные шаблона документации.</param>
    /// <param name="cancellationToken">Токен отмены.</param>
    /// <returns>Ключ созданного шаблона документации.</returns>
    [HttpPost("create")]
    [Consumes("application/json")]
    [Produces("application/json")]
    [ProducesResponseType(StatusCodes.Status200OK)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status500InternalServerError)]
    public async Task<ActionResult<int>> AddReportTemplate([FromBody] TechReportTemplatesRepositoryEntryDto entryDto,
        CancellationToken cancellationToken)
    {
        // Declared outside the try so the catch block can reach it; it stays null if Create
        // throws, and the catch then skips RejectChanges.
        ITechCheckout? checkout = null;
        try
        {
            // Unlike the methods that change an existing template, this checkout is created
            // without a target object, because the template does not exist yet.
            checkout = await _Repository.Checkouts.Create(cancellationToken);
            await checkout.Connect(cancellationToken);

            // The new template is added while the checkout is connected, so it becomes part of the
            // changes that ApplyChanges commits or RejectChanges discards.
            var templateId = await _Repository.DocumentationManager.TemplatesRepository.Add(entryDto, cancellationToken);

            // The key is returned only after the checkout is applied; if Add succeeds but
            // ApplyChanges throws, the catch rejects the checkout and the client gets 500 instead
            // of the key.
            await checkout.ApplyChanges(cancellationToken);

            return Ok(templateId);
        }
        catch (Exception ex)
        {
            // A checkout that was created, even one that failed to connect, is rejected so that it
            // does not keep holding the changes.
            if (checkout is not null)
                await checkout.RejectChanges(cancellationToken);

            return Problem(ex.Message, statusCode: StatusCodes.Status500InternalServerError);
        }
    }

    /// <summary>
    /// Найти шаблон документации.
    /// </summary>
    /// <param name="request">Запрос поиска шаблона.</param>
    /// <param name="cancellationToken">Токен отмены.</param>
    /// <returns>Шаблон документации..</returns>
    [HttpPost("find")]
    [Consumes("application/json")]
    [Produces("application/json")]
    [ProducesResponseType(StatusCodes.Status200OK)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status404NotFound)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status500InternalServerError)]
    public async Task<ActionResult<TechReportTemplatesRepositoryEntryDto>> FindReportTemplate(
        [FromBody] FindDocumentationTemplateRequestDto request,
        CancellationToken cancellationToken)
    {
        try
        {
            // Starts as null so that the fallback and the not-found checks below can test whether
            // a lookup has already succeeded.
            ITechReportTemplatesRepositoryEntry? entry = null;

            // The key takes priority; the name is only consulted when no key was given or the key
            // lookup returned null.
            if (request.Key.HasValue)
                entry = await _Repository.DocumentationManager.TemplatesRepository.GetByKey(request.Key.Value,
                    cancellationToken);

            // Example: Key = 5 with no such template and Name = "A" falls through to
            // GetByName("A"); with Key = 5 and an empty Name the method ends in 404.
            if (entry is null && !String.IsNullOrEmpty(request.Name))
                entry = await _Repository.DocumentationManager.TemplatesRepository.GetByName(request.Name,
                    cancellationToken);

            // Reached when neither lookup matched or when the request carried neither a key nor a
            // non-empty name.
            if (entry is null)
                return Problem(Resources.NotFoundReportTemplate, statusCode: StatusCodes.Status404NotFound);

            return Ok(entry.ToDto());
        }
        catch (Exception ex)
        {
            return Problem(ex.Message, statusCode: StatusCodes.Status500InternalServerError);
        }
    }

    /// <summary>
    /// Получить шаблон отчета.
    /// </summary>
    /// <param name="templateId">Идентификатор объекта тех. учета шаблона отчета.</param>
    /// <param name="cancellationToken">Токен отмены.</param>
    /// <returns>Данные шаблона отчета.</returns>
    [HttpPost("get-by-id")]
    [Consumes("application/json")]
    [Produces("application/json")]
    [ProducesResponseType(StatusCodes.Status200OK)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status500InternalServerError)]
    public async Task<ActionResult<TechReportTemplatesRepositoryEntryDto>> GetReportTemplate(
        [FromBody] int templateId, CancellationToken cancellationToken)
    {
        try
        {
            // The identifier arrives as a bare JSON number in the request body, not in the route
            // as in the other per-template endpoints.
            var entry = await _Repository.DocumentationManager.TemplatesRepository.GetById(templateId, cancellationToken);

            // Reports NotFoundObjectById rather than the template-specific message used by
            // FindReportTemplate, even though the status is 404 in both.
            if (entry is null)
                return Problem(Resources.NotFoundObjectById, statusCode: StatusCodes.Status404NotFound);

            return Ok(entry.ToDto());
        }
        catch (Exception ex)
        {
            return Problem(ex.Message, statusCode: StatusCodes.Status500InternalServerError);
        }
    }

    /// <summary>
    /// Получить содержимое шаблона документации.
    /// </summary>
    /// <param name="id">Идентификатор объекта тех. учета документации.</param>
    /// <param name="cancellationToken">Токен отмены.</param>
    /// <returns>Содержиомое шаблона документации.</returns>
    [HttpPost("{id:int}/get-content")]
    [Consumes("application/json")]
    [Produces("application/json")]
    [ProducesResponseType(StatusCodes.Status200OK)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status500InternalServerError)]
    public async Task<ActionResult> GetReportTemplateContent([FromRoute] int id, CancellationToken cancellationToken)
    {
        try
        {
            // Content is read by identifier alone; this method does not check the object's type or
            // checkout state.
            var content = await _Repository.DocumentationManager.TemplatesRepository.GetDocument(id, cancellationToken);

            // Missing content produces an empty 200 response, not 404, so a client has to treat an
            // empty body as "no content stored".
            if (content is null)
                return Ok();
            
            // The raw bytes are returned as an octet-stream file, which overrides the JSON content
            // type declared on the action.
            return new FileContentResult(content, "application/octet-stream");
        }
        catch (Exception ex)
        {
            return Problem(ex.Message, statusCode: StatusCodes.Status500InternalServerError);
        }
    }

    /// <summary>
    /// Установить содержимое шаблона документации.
    /// </summary>
    /// <param name="id">Идентификатор объекта тех. учета документации.</param>
    /// <param name="content">Содержимое шаблона документации.</param>
    /// <param name="cancellationToken">Токен отмены.</param>
    [HttpPost("{id:int}/update-content")]
    [Consumes("application/json")]
    [Produces("application/json")]
    [ProducesResponseType(StatusCodes.Status200OK)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status404NotFound)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status500InternalServerError)]
    public async Task<ActionResult> SetReportTemplateContent([FromRoute] int id,
        [FromBody] byte[] content, CancellationToken cancellationToken)
    {
        // The lookup and the checks that follow sit before the try block, so an exception raised
        // here is not turned into a ProblemDetails response by this method.
        var template = await _Repository.Objects.GetById(id, cancellationToken);
        // Rejects both a missing object and an object whose type is not the template type, with
        // the same 404 message.
        if (template is null || !template.IsInstanceOf(_REPORTS_TEMPLATE_TYPE))
            return Problem(Resources.NotFoundReportTemplate, statusCode: StatusCodes.Status404NotFound);

        // A positive CheckoutId means another checkout already holds the template; that checkout's
        // id is placed into the message, and the status is 500 rather than a conflict code.
        if (template.CheckoutId > 0)
            return Problem(String.Format(LoodsmanResources.ObjectIsAlreadyLockedInCheckout, template.CheckoutId),
                statusCode: StatusCodes.Status500InternalServerError);

        ITechCheckout? checkout = null;
        try
        {
            // The checkout is bound to this template, so the content change is recorded against
            // it.
            checkout = await _Repository.Checkouts.Create(template, cancellationToken);
            await checkout.Connect(cancellationToken);

            // Replaces the stored document with the posted bytes while the checkout is connected.
            await _Repository.DocumentationManager.TemplatesRepository.SetDocument(template, content, cancellationToken);

            // Only after this call succeeds is 200 returned; a failure here is handled by the
            // catch like any other step.
            await checkout.ApplyChanges(cancellationToken);

            return Ok();
        }
        catch (Exception ex)
        {
            // Discards the partial change so a failed upload does not leave the checkout open.
            if (checkout is not null)
                await checkout.RejectChanges(cancellationToken);

            return Problem(ex.Message, statusCode: StatusCodes.Status500InternalServerError);
        }
    }

    /// <summary>
    /// Получить список атрибутов шаблона документации.
    /// </summary>
    /// <param name="id">Идентификатор объекта тех. учета документации.</param>
    /// <param name="cancellationToken">Токен отмены.</param>
    /// <returns>Список атрибутов шаблона документации.</returns>
    [HttpPost("{id:Int}/attributes/get-all")]
    [Consumes("application/json")]
    [Produces("application/json")]
    [ProducesResponseType(StatusCodes.Status200OK)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status500InternalServerError)]
    public async Task<ActionResult<List<TechReportTemplateAttributeDto>>> GetReportTemplateAttributes([FromRoute] int id,
        CancellationToken cancellationToken)
    {
        try
        {
            // Same existence and type check as the write endpoints, but here it is inside the try,
            // so a lookup failure becomes 500.
            var template = await _Repository.Objects.GetById(id, cancellationToken);
            if (template is null || !template.IsInstanceOf(_REPORTS_TEMPLATE_TYPE))
                return Problem(Resources.NotFoundReportTemplate, statusCode: StatusCodes.Status404NotFound);

            // The attribute list is stored as a single attribute of the template, looked up by the
            // name held in _REPORTS_TEMPLATE_ATTRIBUTES_ATTR.
            var attribute = await template.Attributes.GetByName(_REPORTS_TEMPLATE_ATTRIBUTES_ATTR, cancellationToken);
            // A template without that attribute yields 404, which is distinct from an attribute
            // that exists but is empty.
            if (attribute is null)
                return Problem(Resources.ObjectAttributeNotFound, statusCode: StatusCodes.Status404NotFound);

            // Only a text value is read as JSON; an attribute holding any other value type gives
            // an empty list.
            if (attribute.Value is TextValue textValue)
            {
                // A null or empty text means no attributes were saved yet; the list is returned
                // directly and converted into a 200 result.
                if (String.IsNullOrEmpty(textValue.Value))
                    return new List<TechReportTemplateAttributeDto>();

                // The text must be a JSON array of attribute DTOs, as written by
                // SetReportTemplateAttributes; malformed JSON throws and is reported as 500.
                return Ok(JsonSerializer.Deserialize<List<TechReportTemplateAttributeDto>>(textValue.Value));
            }
            
            // Covers the case where the attribute's value is not a TextValue.
            return Ok(new List<TechReportTemplateAttributeDto>());          
        }
        catch (Exception ex)
        {
            return Problem(ex.Message, statusCode: StatusCodes.Status500InternalServerError);
        }
    }

    /// <summary>
    /// Установить список атрибутов шаблона документации.
    /// </summary>
    /// <param name="id">Идентификатор объекта тех. учета документации.</param>
    /// <param name="attributes">Атрибуты шаблона документации.</param>
    /// <param name="cancellationToken">Токен отмены.</param>
    [HttpPost("{id:Int}/attributes/update")]
    [Consumes("application/json")]
    [Produces("application/json")]
    [ProducesResponseType(StatusCodes.Status200OK)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status500InternalServerError)]
    public async Task<ActionResult> SetReportTemplateAttributes([FromRoute] int id,
        [FromBody] List<TechReportTemplateAttributeDto> attributes, CancellationToken cancellationToken)
    {
        // As in SetReportTemplateContent, the lookup and the lock check run outside the try block.
        var template = await _Repository.Objects.GetById(id, cancellationToken);
        if (template is null || !template.IsInstanceOf(_REPORTS_TEMPLATE_TYPE))
            return Problem(Resources.NotFoundReportTemplate, statusCode: StatusCodes.Status404NotFound);

        // Refuses to start a second checkout on a template that is already locked, reporting the
        // holder's checkout id.
        if (template.CheckoutId > 0)
            return Problem(String.Format(LoodsmanResources.ObjectIsAlreadyLockedInCheckout, template.CheckoutId),
                statusCode: StatusCodes.Status500InternalServerError);

        ITechCheckout? checkout = null;
        try
        {
            checkout = await _Repository.Checkouts.Create(template, cancellationToken);
            await checkout.Connect(cancellationToken);

            // The attribute is looked up only after the checkout is connected, so the early return
            // below must reject the checkout itself.
            var attr = await template.Attributes.GetByName(_REPORTS_TEMPLATE_ATTRIBUTES_ATTR, cancellationToken);
            if (attr is null)
            {
                // Without this call the checkout would stay open, since returning from the try
                // skips the catch block.
                await checkout.RejectChanges(cancellationToken);
                return Problem(Resources.ObjectAttributeNotFound, statusCode: StatusCodes.Status404NotFound);
            }

            // The whole list is serialized with default options and stored as one text value,
            // replacing the previous list entirely; an empty list is stored as "[]".
            await attr.SetValue(new TextValue()
            {
                Value = JsonSerializer.Serialize(attributes, JsonSerializerOptions.Default)
            }, cancellationToken);

            // Commits the new attribute text; if this throws, the catch rejects the checkout and
            // returns 500.
            await checkout.ApplyChanges(cancellationToken);

            return Ok();
        }
        catch (Exception ex)
        {
            if (checkout is not null)
                await checkout.RejectChanges(cancellationToken);

            return Problem(ex.Message, statusCode: StatusCodes.Status500InternalServerError);
        }
    }

    /// <summary>
    /// Обновить шаблон документации.
    /// </summary>
    /// <param name="id">Идентификатор объекта тех. учета шаблона документации.</param>
    /// <param name="entryDto">Данные шаблона документации.</param>
    /// <param name="cancellationToken">Токен отмены.</param>
    [HttpPost("{id:int}/update")]
    [Consumes("application/json")]
    [Produces("application/json")]
    [ProducesResponseType(StatusCodes.Status200OK)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status404NotFound)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status500InternalServerError)]
    public async Task<ActionResult> UpdateReportTemplate([FromRoute] int id,
        [FromBody] TechReportTemplatesRepositoryEntryDto entryDto, CancellationToken cancellationToken)
    {
        // The outer try turns every failure, including those from the lookup and the inner
        // rollback path, into a 500 ProblemDetails.
        try
        {
            // Same existence and type test as the other per-template endpoints; it runs before any
            // checkout exists.
            var template = await _Repository.Objects.GetById(id, cancellationToken);
            if (template is null || !template.IsInstanceOf(_REPORTS_TEMPLATE_TYPE))
                return Problem(Resources.NotFoundReportTemplate, statusCode: StatusCodes.Status404NotFound);

            // A template already held by a checkout is refused before a new checkout is created.
            if (template.CheckoutId > 0)
                return Problem(String.Format(LoodsmanResources.ObjectIsAlreadyLockedInCheckout, template.CheckoutId),
                    statusCode: StatusCodes.Status500InternalServerError);

            // Scoped to the inner try so the inner catch can reject only a checkout that was
            // actually created.
            ITechCheckout? checkout = null;
            try
            {
                checkout = await _Repository.Checkouts.Create(template, cancellationToken);
                await checkout.Connect(cancellationToken);

                // Applies the posted DTO to the existing template object under the connected
                // checkout.
                await _Repository.DocumentationManager.TemplatesRepository.Update(template, entryDto,
                    cancellationToken);

                await checkout.ApplyChanges(cancellationToken);
            }
            catch (Exception ex)
            {
                if (checkout is not null)
                    await checkout.RejectChanges(cancellationToken);

                // After the rollback, only the message is carried into a new
                // InvalidOperationException, so the outer catch still reports the original text
                // but not the original exception type.
                throw new InvalidOperationException(ex.Message);
            }
            
            // Reached only when the inner block finished, meaning ApplyChanges completed.
            return Ok();
        }
        catch (Exception ex)
        {
            return Problem(ex.Message, statusCode: StatusCodes.Status500InternalServerError);
        }
    }

    /// <summary>
    /// Удалить шаблон документации.
    /// </summary>
    /// <param name="id">Идентификатор объекта тех. учета шаблона документации.</param>
    /// <param name="cancellationToken">Токен отмены.</param>
    [HttpPost("{id:int}/delete")]
    [Consumes("application/json")]
    [Produces("application/json")]
    [ProducesResponseType(StatusCodes.Status200OK)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status404NotFound)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status500InternalServerError)]
    public async Task<ActionResult> DeleteReportTemplate([FromRoute] int id,
        CancellationToken cancellationToken)
    {
        try
        {
            // Same existence and type test; a non-template object is never deleted through this
            // endpoint.
            var template = await _Repository.Objects.GetById(id, cancellationToken);
            if (template is null || !template.IsInstanceOf(_REPORTS_TEMPLATE_TYPE))
                return Problem(Resources.NotFoundReportTemplate, statusCode: StatusCodes.Status404NotFound);

            // The permission check comes before the lock check, so a caller who may not delete
            // gets 400 even when the template is also locked.
            if (!_Repository.Objects.CanDelete(template))
                return Problem(Resources.UserDontHavePermissionToDeleteObjectInCurrentState,
                    statusCode: StatusCodes.Status400BadRequest);

            // A template held by another checkout is reported with that checkout's id instead of
            // being deleted.
            if (template.CheckoutId > 0)
                return Problem(String.Format(LoodsmanResources.ObjectIsAlreadyLockedInCheckout, template.CheckoutId),
                    statusCode: StatusCodes.Status500InternalServerError);
            
            ITechCheckout? checkout = null;
            try
            {
                // The deletion is done under a checkout bound to the template, so it is committed
                // or discarded as one unit.
                checkout = await _Repository.Checkouts.Create(template, cancellationToken);
                await checkout.Connect(cancellationToken);

                // Deletes by a list holding only this identifier.
                await _Repository.Objects.DeleteByIds(new List<int>() { id }, cancellationToken);

                await checkout.ApplyChanges(cancellationToken);
            }
            catch (Exception ex)
            {
                if (checkout is not null)
                    await checkout.RejectChanges(cancellationToken);

                // Rethrows with the original message so the outer catch reports it as 500 after
                // the checkout has been rejected.
                throw new InvalidOperationException(ex.Message);
            }

            return Ok();
        }
        catch (Exception ex)
        {
            return Problem(ex.Message, statusCode: StatusCodes.Status500InternalServerError);
        }
    }

    /// <summary>
    /// Получить список шаблонов из пакета.
    /// </summary>
    /// <param name="id">Идентификатор объекта тех. учета пакета шаблонов.</param>
    /// <param name="cancellationToken">Токен отмены.</param>
    /// <returns>Список шаблонов пакета.</returns>
    [HttpPost("packages/{id:int}/get-all-templates")]
    [Consumes("application/json")]
    [Produces("application/json")]
    [ProducesResponseType(StatusCodes.Status200OK)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status404NotFound)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status500InternalServerError)]
    public async Task<ActionResult<List<TechReportTemplatesRepositoryEntryDto>>> GetTemplatesPackageItems([FromRoute] int id, CancellationToken cancellationToken)
    {
        try
        {
            // Each item the repository returns for the package becomes one DTO in the response, in
            // the order given.
            var resultList = await _Repository.DocumentationManager.TemplatesRepository.GetTemplatesPackageItems(id, cancellationToken);
            
            return Ok(resultList.Select(item => item.ToDto()).ToList());
        }
        catch (NotFoundException ex)
        {
            // A NotFoundException from the repository becomes 404; this catch has to stay before
            // the general one, which would otherwise handle it first.
            return Problem(ex.Message, statusCode: StatusCodes.Status404NotFound);
        }
        catch (Exception ex)
        {
            // Any other failure is reported as 500 with the exception message.
            return Problem(ex.Message, statusCode: StatusCodes.Status500InternalServerError);
        }
    }
}
