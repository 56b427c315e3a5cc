/*
 * Exposes HTTP endpoints under /api/variative-technologies for working with variative
 * technologies: creating variants of a prototype for a set of products, marking objects of a
 * variant as changed, excluding and restoring objects, and reading changed objects and per-variant
 * object states. Every action goes through the injected ITechDataRepository, using its model
 * metadata, object and link stores and its TemplateManager, which performs the template
 * operations. Change and exclude first build the link paths from the variant root to the chosen
 * object with FindSortedAllPathForChangeObject. They then validate each path with GetCheckedData
 * and mark its objects as changed with ChangeObjects, which walks each path from parent to child
 * so every step finds its link under the parent produced by the step before. The link-type and
 * attribute codes are TechConstant fields read from the model's constants in the constructor.
 */
using Welletec.Vertical.Core;
using Welletec.Vertical.Loodsman;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System.Text.Json;

namespace Welletec.Vertical.Web.Server
{
    /// <summary>
    /// Контроллер для работы с вариативной технологией
    /// </summary>
    [Route("/api/variative-technologies"), ApiController]
    [Authorize]
    internal class VariativeTechnologiesController : ControllerBase
    {
        /// <summary>
        /// Код шаблона дополнительной технологии
        /// </summary>
        [TechConstant()]
        private readonly string _COMMON_TECHNOLOGY_TYPE;

        /// <summary>
        /// Код вида связи ДСЕ с технологией
        /// </summary>
        [TechConstant()]
        private readonly string _COMMON_TECHNOLOGY_PRODUCT_LINK_TYPE;

        /// <summary>
        /// Код вида связи вариативной технологии и её варианта
        /// </summary>
        [TechConstant()]
        private readonly string _PROTOTYPE_VARIATIVE_LINK_TYPE;

        /// <summary>
        /// Код атрибута связи, отвечающего за ссылку на родительский объект связи в прототипе (NULL, если связь находится в самом прототипе)
        /// </summary>
        [TechConstant()]
        private readonly string _PROTOTYPE_ORIGINAL_LINK_ATTR = string.Empty;

        /// <summary>
        /// Репозиторий данных
        /// </summary>
        private readonly ITechDataRepository _Repository;

        /// <summary>
        /// Конструктор класса
        /// </summary>
        /// <param name="repository">Репозиторий</param>
        public VariativeTechnologiesController(ITechDataRepository repository)
        {
            _Repository = repository;
            // Apart from the empty-string default of _PROTOTYPE_ORIGINAL_LINK_ATTR, no shown code
            // assigns the TechConstant fields, so every action reads them only after this call has
            // run on the new instance.
            _Repository.Model.Constants.FillConstantFieldsValues(this);
        }

        /// <summary>
        /// Создать варианты вариативной технологии
        /// </summary>
        /// <param name="data">Модели для создания вариантов технологии</param>
        /// <param name="cancellationToken">Токен отмены</param>
        /// <response code="200">Успешный запрос</response>
        /// <response code="404">Переданы неверные входные данные. Вариативная технология не найдена</response>
        /// <response code="422">Невозможно создать вариант для переданных ДСЕ</response>
        [HttpPost("prototypes/{id:int}/variants/create")]
        [Consumes("application/json")]
        [Produces("application/json")]
        [ProducesResponseType(200)]
        [ProducesResponseType(typeof(ProblemDetails), 404)]
        [ProducesResponseType(typeof(ProblemDetails), 422)]
        public async Task<ActionResult<IReadOnlyList<CreateTechnologyVariantResponseDto>>> AddVariant([FromRoute] int id, [FromBody] List<CreateTechnologyVariantRequestDto> data, CancellationToken cancellationToken)
        {
            // The route id is the prototype; it must exist before any model lookups, or the
            // request ends with 404.
            var prototype = await _Repository.Objects.GetById(id, cancellationToken);
            if (prototype == null)
            {
                return Problem(Resources.NotFoundObjectById, null, 404);
            }
            // Both link types are looked up by the codes held in the constants; a missing type in
            // the model ends the request with 422 naming the code that failed.
            var dseLinkType = _Repository.Model.LinksTypes.GetByName(_COMMON_TECHNOLOGY_PRODUCT_LINK_TYPE);
            if (dseLinkType == null)
            {
                return Problem(string.Format(Resources.LinkIsMissingOrNotConfiguredInModel, _COMMON_TECHNOLOGY_PRODUCT_LINK_TYPE), null, 422);
            }
            var variativeLinkType = _Repository.Model.LinksTypes.GetByName(_PROTOTYPE_VARIATIVE_LINK_TYPE);
            if (variativeLinkType == null)
            {
                return Problem(string.Format(Resources.LinkIsMissingOrNotConfiguredInModel, _PROTOTYPE_VARIATIVE_LINK_TYPE), null, 422);
            }
            // Requires the model to allow a link of the variant link type from the prototype's own
            // type to that same type in the creation direction; an empty result means no variant
            // could be linked, so the request stops with 422.
            var variativeLinks = _Repository.Model.ObjectsTypesLinks
                .Find(prototype.Type.Id, prototype.Type.Id, variativeLinkType.Id, TechObjectsTypesLinkDirection.Creation);
            if (variativeLinks.Count == 0)
            {
                return Problem(string.Format(Resources.LinkIsMissingOrNotConfiguredInModel, _PROTOTYPE_VARIATIVE_LINK_TYPE), null, 422);
            }
            // Loads every requested product in one batch call, so a bad id is caught before
            // anything is created.
            var dses = await _Repository.Objects.GetByIds(data.Select(item => item.DseId), cancellationToken);
            // Each requested DseId must appear among the loaded objects; for example, requesting
            // ids 5 and 7 when only 5 comes back ends with 404 and nothing is created.
            if (dses == null || data.Exists(item => !dses.Select(dse => dse?.Id).Contains(item.DseId)))
            {
                return Problem(Resources.NotFoundDseById, null, 404);
            }
            // Collects the prototype's child links in the creation direction whose child is an
            // external (document or file bound) object, as judged by IsExternal.
            var prototypeChildLinks = (await prototype
                .Links
                .GetAllByDirection(TechObjectsTypesLinkDirection.Creation, cancellationToken))
                .Where(item => IsExternal(item.Object2)).ToList()
                ;
            foreach (var link in prototypeChildLinks)
            {
                // A missing original-link attribute counts the same as a read-only one; this
                // throws rather than returning a problem response, so the exception leaves the
                // action before any variant is created.
                if (((await link.Attributes.GetByName(_PROTOTYPE_ORIGINAL_LINK_ATTR, cancellationToken)))?.IsReadOnly ?? true)
                {
                    throw new InvalidOperationException(string.Format(Resources.CantChangeAttributeLinkType, _PROTOTYPE_ORIGINAL_LINK_ATTR));
                }

            }
            // A product is rejected when the model has no allowed link of the product link type
            // from the prototype's type to the product's type; if Find returns null the comparison
            // yields false and the product is not rejected. The query is lazy, so Any() and the
            // name list each run the lookup again.
            var incorrectDses = dses
                .Where(dse => _Repository.Model.ObjectsTypesLinks
                            .Find(prototype.Type.Id, dse.Type.Id, dseLinkType.Id, TechObjectsTypesLinkDirection.Creation)
                            ?.Count == 0);
            if (incorrectDses.Any())
            {
                // The resource message fills {0} with the link code, and the appended placeholders
                // {1} and {2} take the fixed phrase and the rejected product names joined one per
                // line.
                return Problem(string.Format(Resources.LinkIsMissingOrNotConfiguredInModel + " {1}\n{2}",
                    _COMMON_TECHNOLOGY_PRODUCT_LINK_TYPE,
                    "для следующих ДСЕ:",
                    string.Join(",\n", incorrectDses.Select(dse => dse?.Name))), null, 422);
            }
            // One response entry is added per non-null product, before the creation attempt, so a
            // product whose variant fails still appears in the list with its error messages and no
            // object.
            var results = new List<CreateTechnologyVariantResponseDto>();
            foreach (var dse in dses)
            {
                if (dse != null)
                {
                    var result = new CreateTechnologyVariantResponseDto();
                    results.Add(result);
                    ITechObject? variant;
                    try
                    {
                        // TemplateManager creates the variant for this prototype and product; a
                        // failure is recorded on this product's entry and the loop moves on, so
                        // one bad product does not stop the others.
                        variant = await _Repository.TemplateManager.CreateVariativeTechnology(prototype, dse, cancellationToken);
                        if (variant != null)
                        {
                            // Only when exactly one link joins the prototype and the new variant
                            // is its order reset to null; zero or several links leave ordering
                            // untouched.
                            var links = await prototype.Links.Find(variant, cancellationToken);
                            if (links != null && links.Count == 1)
                            {
                                await links[0].SetOrder(null, cancellationToken);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // For a LoodsmanClientException the response body is parsed as JSON and
                        // its "title" text replaces the exception message; a JSON null title falls
                        // back to the raw response text.
                        var error_message = ex.Message;
                        if (ex is LoodsmanClientException lsex)
                        {
                            error_message = JsonDocument.Parse(lsex.Response).RootElement.GetProperty("title").GetString()
                                ?? lsex.Response;
                        }
                        result.ErrorsMessages.Add(error_message);
                        continue;
                    }
                    // Reached only when creation did not throw; a null variant leaves Object null
                    // with no error message.
                    result.Object = variant?.ToDto();
                }
            }
            // Returns 200 even when some or all products failed; callers must inspect each entry's
            // ErrorsMessages.
            return Ok(results);
        }

        /// <summary>
        /// Сменить объект в вариантной технологии
        /// </summary>
        /// <param name="id">Идентификатор вариативной технологии</param>
        /// <param name="linkId">Идентификатор связи</param>
        /// <param name="cancellationToken">Токен отмены</param>
        /// <response code="200">Успешный запрос</response>
        /// <response code="404">Переданы неверные параметры. Связь или вариант не найдены</response>
        /// <response code="422">Невозможно сменить связь</response>
        [HttpPost("variants/{id:int}/change-object")]
        [Consumes("application/json")]
        [Produces("application/json")]
        [ProducesResponseType(200)]
        [ProducesResponseType(typeof(ProblemDetails), 404)]
        [ProducesResponseType(typeof(ProblemDetails), 422)]
        public async Task<ActionResult<IReadOnlyList<ChangeObjectInTechnologyVariantResponseDto>>> ChangeObject([FromRoute] int id, [FromBody] int linkId, CancellationToken cancellationToken)
        {
            // The body carries the id of a link inside the variant's structure; the route id is
            // the variant technology.
            var link = await _Repository.ObjectsLinks.GetById(linkId, cancellationToken);
            if (link == null)
            {
                return Problem(Resources.NotFoundLinkById, null, 404);
            }
            // An object already in the Changed state cannot be changed again, so this is rejected
            // with 422 before any path search.
            var templatedState = await _Repository.TemplateManager.GetObjectTemplatedState(link, cancellationToken);
            if (templatedState == TechObjectTemplatedStates.Changed)
            {
                return Problem(Resources.ObjectIsAlreadyChanged, null, 422);
            }
            // Paths run from the technology root down to the link's child; for non-external
            // objects the path containing the chosen link comes last, so parents reached by other
            // paths are handled first.
            var paths = await FindSortedAllPathForChangeObject(id, link, cancellationToken);
            if(paths == null || !paths.Any())
            {
                return Problem("Невозможно изменить состояние объекта. Не определен путь до объекта в динамической структуре. Измените состояние объектов, начиная с родительского.", null, 404);
            }
            List <ChangeObjectInTechnologyVariantResponseDto>? result = null;
            // Each path is validated and changed in turn; result is overwritten each pass, so the
            // response describes the last path, which is the one containing the chosen link when
            // several are found.
            foreach (var path in paths.Select(item => item))
            {
                var links = path;
                try
                {
                    // GetCheckedData throws NotFoundException or UnprocessableEntityException,
                    // which the catch blocks below turn into 404 and 422.
                    var temp = await GetCheckedData(id, links.ToList(), Resources.CantChangeObject, cancellationToken) 
                        ?? new List<ITechObjectsLink> (links.Count);
                    links = temp;
                    // Refuses the change when an external link in the path, or an external
                    // descendant of a non-external object in it, has a missing or read-only
                    // original-link attribute.
                    if (!await CheckCanChangeOriginalLinkAttribute(links, cancellationToken))
                    {
                        // No status code is passed here, so ASP.NET Core's default problem status
                        // is used rather than 404 or 422.
                        return Problem(string.Format(Resources.CantChangeAttributeLinkType, _PROTOTYPE_ORIGINAL_LINK_ATTR), null);
                    }
                }
                catch (NotFoundException ex)
                {
                    return Problem(ex.Message, null, 404);
                }
                catch (UnprocessableEntityException ex)
                {
                    return Problem(ex.Message, null, 422);
                }
                // Changes run after all checks for this path pass, but paths already processed
                // stay changed if a later path fails its checks.
                result = (await ChangeObjects(links, id, cancellationToken)).ToList();
            }
            return Ok(result);
        }

        /// <summary>
        /// Исключить выбранный объект из вариантной технологии
        /// </summary>
        /// <param name="id">Идентификатор вариативной технологии</param>
        /// <param name="linkId">Идентификатор связи</param>
        /// <param name="cancellationToken">Токен отмены</param>
        /// <response code="200">Успешный запрос</response>
        /// <response code="404">Переданы неверные параметры. Связь или вариант не найдены</response>
        /// <response code="422">Невозможно исключить связь</response>
        [HttpPost("variants/{id:int}/exclude-object")]
        [Consumes("application/json")]
        [Produces("application/json")]
        [ProducesResponseType(200)]
        [ProducesResponseType(typeof(ProblemDetails), 404)]
        [ProducesResponseType(typeof(ProblemDetails), 422)]
        public async Task<ActionResult<IReadOnlyList<ChangeObjectInTechnologyVariantResponseDto>>> ExcludeObject([FromRoute] int id, [FromBody] int linkId, CancellationToken cancellationToken)
        {
            // A missing link is reported with the already-excluded message and 404.
            var link = await _Repository.ObjectsLinks.GetById(linkId, cancellationToken);
            if (link == null)
            {
                return Problem(Resources.ObjectIsAlreadyExcluded, null, 404);
            }
            var paths = await FindSortedAllPathForChangeObject(id, link, cancellationToken);
            if (paths == null || !paths.Any())
            {
                return Problem("Невозможно изменить состояние объекта. Не определен путь до объекта в динамической структуре. Измените состояние объектов, начиная с родительского.", null, 404);
            }
            List<ChangeObjectInTechnologyVariantResponseDto>? result = null;
            foreach (var path in paths)
            {
                // For the last path, the one holding the chosen link, its final link is dropped so
                // only its ancestors are marked changed and the excluded link itself is not; other
                // paths, compared by reference, are kept whole.
                IReadOnlyList<ITechObjectsLink> links = path != paths.LastOrDefault()? path : path.ToList().GetRange(0, path.Count - 1);
                try
                {
                    // The same checks as in ChangeObject run, with the exclude-specific error
                    // prefix, but without the original-link attribute check.
                    var temp = await GetCheckedData(id, links.ToList(), Resources.CantExcludeObject, cancellationToken) 
                        ?? new List<ITechObjectsLink>(links.Count);
                    links = temp;
                }
                catch (NotFoundException ex)
                {
                    return Problem(ex.Message, null, 404);
                }
                catch (UnprocessableEntityException ex)
                {
                    return Problem(ex.Message, null, 422);
                }

                // Links whose child is the excluded object are filtered out of every path, so only
                // the parents along each path are changed.
                result = (await ChangeObjects(links.Where(item=> item.Object2.Id != link.Object2.Id).ToList(), id, cancellationToken)).ToList();
            }
            // The parent that receives the exclusion is the object of the last changed link from
            // the last path, which is the direct parent of the excluded object; with no changes
            // returned, the variant technology itself is used.
            var variative = result == null || result.Count == 0 ? await _Repository.Objects.GetById(id, cancellationToken) : await _Repository.Objects.GetById(result[result.Count - 1].ObjectId, cancellationToken);
            if (variative == null)
            {
                return Problem(Resources.NotFoundParentObjectById, null, 404);
            }
            // The prototype link is matched under that parent by link type name and child name
            // (and the original-link attribute for external children); no match means nothing is
            // excluded, yet the response is still 200.
            var currentLink = await FindLinkInVariativeTechnology(variative, link, cancellationToken);

            if (currentLink != null)
            {
                // Exclusion acts on the link found in the variant, not on the link id from the
                // request.
                await _Repository.TemplateManager.ExcludeObjectInVariativeTechnology(currentLink, id, cancellationToken);
            }
            return Ok(result);
        }

        /// <summary>
        /// Восстановить выбранный объект в вариантной технологии
        /// </summary>
        /// <param name="id">Идентификатор вариативной технологии</param>
        /// <param name="linkId">Идентификатор связи</param>
        /// <param name="cancellationToken">Токен отмены</param>
        /// <response code="200">Успешный запрос</response>
        /// <response code="404">Переданы неверные параметры. Технология или связь не найдены</response>
        /// <response code="422">Невозможно восстановить связь</response>
        [HttpPost("variants/{id:int}/restore-object")]
        [Consumes("application/json")]
        [Produces("application/json")]
        [ProducesResponseType(200)]
        [ProducesResponseType(typeof(ProblemDetails), 404)]
        [ProducesResponseType(typeof(ProblemDetails), 422)]
        public async Task<ActionResult<TechObjectsLinkDto>> RestoreObject([FromRoute] int id, [FromBody] int linkId, CancellationToken cancellationToken)
        {
            // Restoring is allowed only on a technology that TemplateManager reports as a variant;
            // any other templated type gets 422.
            var technology = await _Repository.Objects.GetById(id, cancellationToken);
            if (technology == null)
            {
                return Problem(Resources.NotFoundTechnologyById, null, 404);
            }
            var technologyTemplatedType = await _Repository.TemplateManager.GetTechnologyTemplatedType(technology, cancellationToken);
            if (technologyTemplatedType != TechTemplatedType.Variant)
            {
                return Problem(Resources.TechnologyIsNotSingle, null, 422);
            }
            var link = await _Repository.ObjectsLinks.GetById(linkId, cancellationToken);
            if (link == null)
            {
                return Problem(Resources.NotFoundLinkById, null, 404);
            }
            try
            {
                // Errors raised by TemplateManager as InvalidOperationException become 422; a null
                // result yields an empty link DTO with status 200.
                var createdLink = await _Repository.TemplateManager.RestoreObjectInVariativeTechnology(link, technology, cancellationToken);
                return Ok(createdLink?.ToDto()?? new TechObjectsLinkDto());
            }
            catch (InvalidOperationException ex)
            {
                return Problem(ex.Message, null, 422);
            }
        }

        /// <summary>
        /// Получить дочерние элементы, у которых установлен флаг "Изменен"
        /// </summary>
        /// <param name="id">Идентификатор вариативной технологии</param>
        /// <param name="linkId">Идентификатор связи</param>
        /// <param name="cancellationToken">Токен отмены</param>
        /// <response code="200">Успешный запрос</response>
        /// <response code="404">Переданы неверные параметры. Вариативная технология или связь не найдены</response>
        [HttpPost("prototypes/{id:int}/get-changed-objects")]
        [Consumes("application/json")]
        [Produces("application/json")]
        [ProducesResponseType(200)]
        [ProducesResponseType(typeof(ProblemDetails), 404)]
        public async Task<ActionResult<IReadOnlyList<TechObjectsTreeItemDto>>> GetChangedObjects([FromRoute] int id, [FromBody] int linkId, CancellationToken cancellationToken)
        {
            // Both the prototype and the link must exist; either one missing gives a 404 with an
            // empty detail text.
            var prototype = await _Repository.Objects.GetById(id, cancellationToken);
            var link = await _Repository.ObjectsLinks.GetById(linkId, cancellationToken);
            if (prototype == null || link == null)
            {
                return Problem("", null, 404);
            }
            // External children are tracked through changed link ids, while other objects are
            // asked for their changed children directly.
            if (IsExternal(link.Object2))
            {
                // A null id list returns an empty list rather than 404.
                var changedLinkIds = await _Repository.TemplateManager.GetChangedExternalObjectsLinksId(link, cancellationToken);
                if (changedLinkIds == null)
                {
                    return Ok(new List<TechObjectDto>());
                }
                // Every returned item carries the selected link's child as its source object,
                // marked Changed, with LinkId set to one changed link id.
                TechObjectsTreeItemDto treeItem = new TechObjectsTreeItemDto()
                {
                    SourceObject = link.Object2.ToDto()
                };
                return Ok(changedLinkIds.Select(item =>
                         {
                             treeItem.LinkId = item;
                             treeItem.Link = link.ToDto();
                             treeItem.SourceObject.TemplatedState = (int)TechObjectTemplatedStates.Changed;
                             return treeItem;
                         }));
            }
            // Each changed object becomes a tree item marked Changed; a null object is replaced by
            // an empty DTO so the list length matches the result.
            var objects = await _Repository.TemplateManager.GetChangedObjects(link.Object2, cancellationToken);
            return Ok(objects.Select(item =>
            {
                var treeItem = new TechObjectsTreeItemDto()
                {
                    SourceObject = item?.ToDto() ?? new TechObjectDto()
                };
                treeItem.SourceObject.TemplatedState = (int)TechObjectTemplatedStates.Changed;
                return treeItem;
            }));
        }

        /// <summary>
        /// Получить состояния объекта для каждого варианта вариатианой технологии
        /// </summary>
        /// <param name="id">Идентификатор вариативной технологии</param>
        /// <param name="data">Идентификаторы вариантов и идентификатор связи</param>
        /// <param name="cancellationToken">Токен отмены</param>
        /// <response code="200">Успешный запрос</response>
        /// <response code="404">Переданы неверные параметры</response>
        [HttpPost("prototypes/{id:int}/get-object-states-by-variants")]
        [Consumes("application/json")]
        [Produces("application/json")]
        [ProducesResponseType(200)]
        [ProducesResponseType(typeof(ProblemDetails), 404)]
        public async Task<ActionResult<IReadOnlyList<GetObjectStatesByVariantsResponseDto>>> GetObjectStatesByVariants([FromRoute] int id, [FromBody] GetObjectStatesByVariantsRequestDto data, CancellationToken cancellationToken)
        {
            // As in GetChangedObjects, a missing prototype or link gives 404 with an empty detail.
            var prototype = await _Repository.Objects.GetById(id, cancellationToken);
            var link = await _Repository.ObjectsLinks.GetById(data.LinkId, cancellationToken);
            if (prototype == null || link == null)
            {
                return Problem("", null, 404);
            }
            // TemplateManager returns one state per requested variant id for the given link; the
            // objects they refer to are loaded in one batch to read their CheckoutId.
            var result = await _Repository.TemplateManager.GetObjectTemplatedStatesByVariants(link, data.VariantsIds, cancellationToken);
            var objects = await _Repository.Objects.GetByIds(result.Select(item => item.ObjectId).ToList(), cancellationToken);
            // Objects are keyed by Id so each state row can find its object without another query.
            var objectsDict = objects.ToDictionary(item => item.Id);
            // When an object is not found or has no CheckoutId, the row reports CheckoutId 0.
            return Ok(result.Select(item => ConvertDto(item, objectsDict.GetValueOrDefault(item.ObjectId)?.CheckoutId?? 0)).ToList());
        }

        /// <summary>
        /// Проверить данные
        /// </summary>
        /// <param name="technologyId">Идентификатор технологии</param>
        /// <param name="links">Динамическая структура</param>
        /// <param name="error">Текст ошибки при неверно заполненных данных</param>
        /// <param name="cancellationToken">Токен отмены</param>
        private async Task<List<ITechObjectsLink>> GetCheckedData(int technologyId, List<ITechObjectsLink> links, string error, CancellationToken cancellationToken)
        {
            // Checks run in a fixed order: technology exists (NotFoundException), is an instance
            // of the common technology type, is a variant, every object in the path may change,
            // and the current roles may create objects (UnprocessableEntityException).
            var technology = await _Repository.Objects.GetById(technologyId, cancellationToken);
            if (technology == null)
            {
                throw new NotFoundException(Resources.NotFoundTechnologyById);
            }
            if (!technology.IsInstanceOf(_COMMON_TECHNOLOGY_TYPE))
            {
                throw new UnprocessableEntityException(Resources.ThisObjectIsNotTechnology);
            }
            // The technology counts as a variant only when it has at least one link of the variant
            // link type in which it is the child.
            var hasVariativeLinks = await technology.Links.Any(_PROTOTYPE_VARIATIVE_LINK_TYPE, TechObjectsTypesLinkDirection.Reverse, cancellationToken);
            if (!hasVariativeLinks)
            {
                throw new UnprocessableEntityException(Resources.TechnologyIsNotSingle);
            }
            // Every link's child type must have its variant CanChange option set; a single
            // refusing type rejects the whole path.
            if (links.Any(item => !item.Object2.Type.VariativeTechnologyOptions.Variant.CanChange))
            {
                throw new UnprocessableEntityException(Resources.ObjectCannotEdit);
            }
            // Returns the same list it received once every check passes; the check methods throw
            // instead of returning false.
            await CanCurrentRolesCreateObjects(links, error, cancellationToken);
            return links; 
        }

        /// <summary>
        /// Установить флаг "Изменен" у объектов в вариативной технологии
        /// </summary>
        /// <param name="links">Динамическая структура</param>
        /// <param name="variativeTechnologyId">Идентификатор вариативной технологии</param>
        /// <param name="cancellationToken">Токен отмены</param>
        /// <returns>Идентификаторы объектов и связей, у которых был установлен флаг "Изменен"</returns>
        private async Task<IReadOnlyList<ChangeObjectInTechnologyVariantResponseDto>> ChangeObjects(IReadOnlyList<ITechObjectsLink> links, int variativeTechnologyId, CancellationToken cancellationToken)
        {
            // parentLink holds the link in the variant reached at the previous step; null before
            // the first link, so the first link is used as given.
            ITechObjectsLink? parentLink = null;
            var result = new List<ChangeObjectInTechnologyVariantResponseDto>(links.Count);
            foreach (var link in links)
            {
                // Only links still in the Default state are changed; links already changed are
                // reported as they are and become the parent for the next step.
                if (await _Repository.TemplateManager.GetObjectTemplatedState(link, cancellationToken) == TechObjectTemplatedStates.Default)
                {
                    var currentLink = link;
                    if (parentLink != null)
                    {
                        // After a parent has been changed, the path's original link no longer
                        // hangs under the current parent, so the matching link is looked up under
                        // the parent's child; for example, after A-B is changed into A-B', the
                        // prototype link B-C is matched among B''s children.
                        currentLink = await FindLinkInVariativeTechnology(parentLink.Object2, link, cancellationToken);
                    }
                    if (currentLink == null)
                    {
                        // A path whose next link cannot be found under the changed parent stops
                        // the walk with this exception; the change action does not catch it.
                        throw new InvalidOperationException(Resources.NotFoundLinkToChangedParent);
                    }
                    // The link returned here becomes the parent for the next link, and its child
                    // id and link id are reported.
                    var newLink = await _Repository.TemplateManager.ChangeObjectInVariativeTechnology(currentLink, variativeTechnologyId, cancellationToken);
                    result.Add(new ChangeObjectInTechnologyVariantResponseDto { ObjectId = newLink.Object2.Id, LinkId = newLink.Id });
                    parentLink = newLink;
                }
                else
                {
                    result.Add(new ChangeObjectInTechnologyVariantResponseDto { ObjectId = link.Object2.Id, LinkId = link.Id });
                    parentLink = link;
                }
            }
            return result;
        }

        /// <summary>
        /// Найти связь между родительским объектом и исходным прототипом
        /// </summary>
        /// <param name="changeParentObj">Родительский объект</param>
        /// <param name="prototypeLink">Связь в прототипе</param>
        /// <param name="cancellationToken">Токен отмены</param>
        private async Task<ITechObjectsLink?> FindLinkInVariativeTechnology(ITechObject changeParentObj, ITechObjectsLink prototypeLink, CancellationToken cancellationToken)
        {
            ITechObjectsLink? currentLink = null;
            // Gathers the parent's child links in the creation direction and keeps those with the
            // same link type name and the same child name as the prototype link.
            var links = await _Repository.ObjectsLinks.GetObjectLinks(changeParentObj, TechObjectsTypesLinkDirection.Creation, cancellationToken);
            var curlinks = links?.Where(link => link.ObjectsTypesLink.LinkType.Name == prototypeLink.ObjectsTypesLink.LinkType.Name
                                        && link.Object2.Name == prototypeLink.Object2.Name);
            // The first name-and-type match is the default answer; null or no matches leave it
            // null.
            if (curlinks?.Any() ?? false)
            {
                currentLink = curlinks.First();
            }
            // For external children several links may share a name, so the original-link attribute
            // value is compared as text to pick the exact copy.
            if (IsExternal(prototypeLink.Object2))
            {
                var attrCurrentLink = await prototypeLink.Attributes.GetByName(_PROTOTYPE_ORIGINAL_LINK_ATTR, cancellationToken);
                // Without the attribute on the prototype link there is nothing to compare, so the
                // first match, or null, is returned.
                if (attrCurrentLink == null || curlinks == null)
                {
                    return currentLink;
                }
                // The first candidate whose attribute text equals the prototype's wins; if none
                // matches, the first name match from above stays.
                foreach (var curLink in curlinks)
                {
                    if (((await curLink.Attributes.GetByName(_PROTOTYPE_ORIGINAL_LINK_ATTR, cancellationToken)))?.Value.ToString() == attrCurrentLink.Value.ToString())
                    {
                        currentLink = curLink;
                        break;
                    }
                }
            }
            return currentLink;

        }


        /// <summary>
        /// Проверить состояния объектов
        /// </summary>
        /// <param name="links">Динамическая структура</param>
        /// <param name="error">Текст ошибки при неверном заполнении данных</param>
        /// <param name="cancellationToken">Токен отмены</param>
        /// <exception cref="UnprocessableEntityException">Выбрасывается, если созданные объекты находятся в использовании</exception>
        private async Task CanCurrentRolesCreateObjects(List<ITechObjectsLink> links, string error, CancellationToken cancellationToken)
        {
            // States are fetched for all links in one call and read by link id; each link in the
            // list is expected to have an entry.
            var templatedStates = await _Repository.TemplateManager.GetObjectsTemplatedStates(links, cancellationToken);
            var roles = _Repository.Context.UserInfo.Roles;
            for (int i = 0; i < links.Count; i++)
            {
                var link = links[i];
                // Permission is checked only for links still in the Default state, and only when
                // the user has at least one role; with no roles the check is skipped.
                if (templatedStates[link.Id] == TechObjectTemplatedStates.Default && roles.Any() && !_Repository.Objects.CanCreate(link.Object2.Type))
                {
                    // The caller's error text is prefixed to the permission message naming the
                    // child's type.
                    throw new UnprocessableEntityException(error + string.Format(Resources.InsufficientPermissionError, link.Object2.Type.Name));
                }
            }
        }


        /// <summary>
        /// Преобразовать модель в DTO
        /// </summary>
        /// <param name="from">Исходная модель</param>
        /// <param name="checkoutId">Идентификатор CheckoutId исходной модели</param>
        private GetObjectStatesByVariantsResponseDto ConvertDto(TechObjectStatesByVariantsDto from, int checkoutId)
            => new GetObjectStatesByVariantsResponseDto()
            {
                VariantId = from.VariantId,
                TemplatedState = from.TemplatedState,
                LinkId = from.LinkId,
                CheckoutId = checkoutId,
            };

        /// <summary>
        /// Проверить возможность изменения значений ссылки на оригинальную ссылку
        /// </summary>
        /// <param name="links">Коллекция связей для проверки</param>
        /// <param name="cancellationToken">Токен отмены</param>
        /// <returns>Успешность проверки</returns>
        private async Task<bool> CheckCanChangeOriginalLinkAttribute(IReadOnlyList<ITechObjectsLink> links, CancellationToken cancellationToken)
        {
            // First pass: every external link in the path needs an existing, writable
            // original-link attribute.
            var externalLinks = links.Where(item => IsExternal(item.Object2)).ToList();
            foreach (var link in externalLinks)
            {
                if (((await link.Attributes.GetByName(_PROTOTYPE_ORIGINAL_LINK_ATTR, cancellationToken)))?.IsReadOnly ?? true)
                {
                    return false;
                }
            }
            // Second pass: all linked children of the path's non-external objects are loaded, and
            // only external ones are kept, since their links also carry the attribute.
            var childs = (await _Repository.BatchOperations.GetAllLinkedChildren(links.Where(item => !IsExternal(item.Object2)).Select(item => item.Object2.Id).ToList(), false, cancellationToken)).Where(IsExternal).ToList();
            // Children without a link id are skipped; the rest have their links loaded in one
            // batch.
            var childsLinks = (await _Repository.ObjectsLinks.GetByIds(childs.Where(item => item.LinkId != null).Select(item => item.LinkId ?? 0), cancellationToken)).ToList();
            foreach (var link in childsLinks)
            {
                if (((await link.Attributes.GetByName(_PROTOTYPE_ORIGINAL_LINK_ATTR, cancellationToken)))?.IsReadOnly ?? true)
                {
                    return false;
                }
            }
            // True only when no checked link is missing the attribute and none has it read-only.
            return true;
        }


        /// <summary>
        /// Является ли объект внешним (привязанным)
        /// </summary>
        /// <param name="techObject">Объект для проверки</param>
        private bool IsExternal(ITechObject techObject)
            => (techObject.Type.Binding.Type == TechObjectTypeBindingType.Document
            || techObject.Type.Binding.Type == TechObjectTypeBindingType.File)
            && techObject.Type.Binding.AssociationType == TechObjectTypeBindingAssociationType.ObjectBindingAttribute
            && !String.IsNullOrEmpty(techObject.ExternalId);

        /// <summary>
        /// Получить список путей до объекта в динаимической структуре
        /// </summary>
        /// <param name="technologyId">Идентификатор технологии</param>
        /// <param name="link">Исходная связь по которой определяются объекты</param>
        /// <param name="cancellationToken">Токен отмены</param>
        /// <returns>Список путей</returns>
        private async Task<IReadOnlyList<IReadOnlyList<ITechObjectsLink>>?> FindSortedAllPathForChangeObject(int technologyId, ITechObjectsLink link, CancellationToken cancellationToken)
        {
            List<IReadOnlyList<ITechObjectsLink>>? paths = null;
            IReadOnlyList<ITechObjectsLink>? basePath = null;
            // An external child has exactly one path to it, found by the link itself, so a
            // single-element list (or null) is returned without sorting.
            if (IsExternal(link.Object2))
            {
                var linksPath = await _Repository.ObjectsLinks.FindLinksPath(technologyId, link, cancellationToken);
                if (linksPath != null)
                {
                    basePath = linksPath.ToList();
                    paths = new List<IReadOnlyList<ITechObjectsLink>> { basePath.ToList() };
                }
                return paths;
            }
            // Non-external objects may be reached by several paths from the technology root to the
            // link's child.
            var allPaths = await _Repository.ObjectsLinks.FindAllLinksPaths(technologyId, link.Object2.Id, cancellationToken);
            // With null, empty or a single path there is nothing to order or trim, so the result
            // is returned as it is.
            if (allPaths == null || allPaths.Count <= 1)
            {
                return allPaths;
            }
            // The base path is the first one that contains the chosen link by id; if none contains
            // it, null is returned and the callers answer 404.
            basePath = allPaths.FirstOrDefault(path => path.Select(item => item.Id).Contains(link.Id));
            if (basePath == null)
            {
                return paths;
            }
            // The base path is moved to the end so the other paths are processed before it.
            paths = allPaths?.Where(item => item != basePath).ToList();
            paths?.Add(basePath);
            for (int i = 0; i < paths?.Count; i++)
            {
                var newPath = new List<ITechObjectsLink>();
                foreach (var pathLink in paths[i])
                {
                    // The base path is kept whole; it is compared by reference, which works
                    // because the same list instance was added back.
                    if (paths[i] != basePath)
                    {
                        // A path is cut at its first link whose child also lies on the base path,
                        // where the two paths join.
                        if (basePath.Select(item => item.Object2.Id).Contains(pathLink.Object2.Id))
                        {
                            // If the joining link has the same link type as the chosen link, the
                            // prefix before it is kept; otherwise the whole path is dropped. For
                            // example, with base [R-X, X-T] and another path [R-Y, Y-T], the
                            // second becomes [R-Y] when Y-T has the type of X-T, and is dropped
                            // otherwise.
                            if (pathLink.ObjectsTypesLink.LinkType.Id == link.ObjectsTypesLink.LinkType.Id)
                            {
                                break;
                            }
                            newPath.Clear();
                            break;
                        }
                    }
                    newPath.Add(pathLink);
                }
                paths[i] = newPath;
            }
            // Paths emptied by the trimming are removed, so a caller gets only paths with at least
            // one link, the base path last.
            return paths?.Where(item => item.Any()).ToList();
        }

    }
}
