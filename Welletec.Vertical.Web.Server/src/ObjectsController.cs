/*
 * Exposes authorized JSON endpoints under /api/objects that look up, check, create and delete
 * technical-data objects through an injected ITechDataRepository. The constructor fills the
 * attribute-marked type and link-type name fields from the repository model's constants, and these
 * names later drive the technology, operation and link-type checks. Lookup endpoints query objects
 * and links and project them to DTOs. GetObjectById can swap the object for the version chosen by
 * the dynamic-mode rule before ConvertToTechObjectTree builds the tree item. DeleteMultiple first
 * works out the template kind of the context technology, then deletes each item either by link or
 * as a standalone object, and finally renumbers the children of each distinct parent of a deleted
 * link.
 */
using Welletec.Common.Web.Swagger;
using Welletec.Vertical.Core;
using Welletec.Vertical.Core.Loodsman;
using Welletec.Vertical.Reports.Builder;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using System.ComponentModel.DataAnnotations;

namespace Welletec.Vertical.Web.Server
{
    /// <summary>
    /// Объекты.
    /// </summary>
    [Route("/api/objects")]
    [ApiController]
    [Authorize]
    [SwaggerTag("Objects")]
    public class ObjectsController : ControllerBase
    {
        /// <summary>
        /// Every endpoint reads model metadata, context, objects, links, checkouts and template
        /// operations through this repository.
        /// </summary>
        private readonly ITechDataRepository _Repository;

        /// <summary>
        /// Name of the common technology type. IsInstanceOf and GetByName checks use it to decide
        /// whether an object or the context type is a technology.
        /// </summary>
        [TechConstant]
        private readonly string _COMMON_TECHNOLOGY_TYPE = string.Empty;
        /// <summary>
        /// Name of the link type whose uses-links assign technologies. ConvertToTechObjectTree
        /// returns before looking up uses-links when this is null or empty.
        /// </summary>
        [TechConstant]
        private readonly string _LINK_OPER_LINK_TYPE = string.Empty;
        /// <summary>
        /// Semicolon-separated list of operation type names. ConvertToTechObjectTree splits it and
        /// trims each entry.
        /// </summary>
        [TechConstant]
        private readonly string _LINK_OPER_TYPES = string.Empty;
        /// <summary>
        /// Name of the link type that assigns operations. It is searched in the same query as
        /// _LINK_OPER_LINK_TYPE.
        /// </summary>
        [TechConstant]
        private readonly string _TEMPLATE_OPER_LINK_TYPE = string.Empty;
        /// <summary>
        /// Type name used to recognise operation objects when AssignedOperations is filled.
        /// </summary>
        [TechConstant]
        private readonly string _COMMON_OPERATION_TYPE = string.Empty;

        /// <inheritdoc cref="ObjectsController"/>
        public ObjectsController(ITechDataRepository repository)
        {
            _Repository = repository;

            // Passes the controller itself so the attribute-marked fields above can be filled.
            // This call must come after _Repository is assigned, because it reaches the model
            // through that field.
            _Repository.Model.Constants.FillConstantFieldsValues(this);
        }

        /// <summary>
        /// Поиск объектов по типам.
        /// </summary>
        [HttpPost("find-objects-by-types")]
        [Consumes("application/json")]
        [Produces("application/json")]
        [ProducesResponseType(StatusCodes.Status200OK)]
        public async Task<ActionResult<IReadOnlyList<TechObjectExtendedDto>>> FindObjectsByTypes([FromBody] List<int> data, CancellationToken cancellationToken)
        {
            // Every return in this method is 200 with this list, which stays empty when no type
            // matches or no object is found.
            var resultList = new List<TechObjectExtendedDto>();

            // Requested ids are matched against the model's types. Unknown ids are dropped, and
            // duplicate ids have no effect because only the model list is filtered. Example: data
            // [3, 3, 99] with only type 3 known yields one type.
            var types = _Repository.Model.ObjectsTypes.Where(item => data.Contains(item.Id))
                .ToList();

            if (types.Count == 0)
            {
                return Ok(resultList);
            }

            // Null is passed as the second argument. A null result from the repository is treated
            // the same as an empty one.
            var objects = (await _Repository.Objects.GetAllByTypes(types, null, cancellationToken))?.ToList();

            if (objects is null || !objects.Any())
            {
                return Ok(resultList);
            }

            // Creation info for all objects is fetched in a single call rather than once per
            // object.
            var owners = await _Repository.Objects.GetObjectsCreationActionInfo(objects.Select(item => item.Id).ToList(), cancellationToken);
            // Keyed by IdVersion. ToDictionary throws if two entries share the same IdVersion.
            var ownersDictionary = owners.ToDictionary(item => item.IdVersion);
            // Each object's Id is looked up as an IdVersion key. Objects with no matching entry
            // get a null CreationAction.
            resultList.AddRange(objects.Select(item => new TechObjectExtendedDto
            {
                Id = item.Id,
                DisplayName = item.DisplayName,
                Name = item.Name,
                AccessLevel = (int)item.AccessLevel,
                Version = item.Version,
                IsReadOnly = item.IsReadOnly,
                CheckoutId = item.CheckoutId,
                StateId = item.State.Id,
                TypeId = item.Type.Id,
                ExternalId = item.ExternalId,
                CreationAction = ownersDictionary?.GetValueOrDefault(item.Id)?.CreationAction?.ToDto(),
            }));

            return Ok(resultList);
        }

        /// <summary>
        /// Поиск связанных объектов с тем же объектом – прямой и инвертированной связью.
        /// </summary>
        [HttpPost("find-linked-same-objects")]
        [Consumes("application/json")]
        [Produces("application/json")]
        [ProducesResponseType(StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status404NotFound)]
        public async Task<ActionResult<IReadOnlyList<TechObjectDto>>> FindLinkedSameObjects([FromBody] FindLinkedSameObjectsRequestDto data, CancellationToken cancellationToken)
        {
            var result = new List<TechObjectDto>();

            // An empty id list returns at once, before any repository call.
            if (!data.ObjectsIds.Any())
            {
                return Ok(result);
            }

            // Null entries for ids that were not found are removed, so unknown ids only shrink the
            // set of source objects.
            var objects = (await _Repository.Objects.GetByIds(data.ObjectsIds, cancellationToken))?.Where(item => item is not null).ToList();

            if (objects is null || !objects.Any())
            {
                return Ok(result);
            }

            var linkDirection = data.ReverseDirection ? TechObjectsTypesLinkDirection.Reverse : TechObjectsTypesLinkDirection.Direct;
            // Each link is turned into a (source, target) tuple. With ReverseDirection the pair is
            // swapped, so the code below can use Item1 as the source and Item2 as the target in
            // either direction.
            var linkedObjects = (await _Repository.ObjectsLinks.Find(objects, data.LinkType, linkDirection, cancellationToken))
                .Select(link => data.ReverseDirection
                    ? new Tuple<ITechObject, ITechObject>(link.Object2, link.Object1)
                    : new Tuple<ITechObject, ITechObject>(link.Object1, link.Object2));

            // An empty LinkedObjectType keeps all targets. Otherwise a target must be an instance
            // of that type. Grouping by target id gathers every source linked to the same target.
            var groupedByLinkTarget = (string.IsNullOrEmpty(data.LinkedObjectType)
                ? linkedObjects
                : linkedObjects.Where(link => link.Item2.IsInstanceOf(data.LinkedObjectType)))
                .GroupBy(link => link.Item2.Id)
                .ToList();

            foreach (var grouping in groupedByLinkTarget)
            {
                var groupSourceIds = grouping.Select(item => item.Item1.Id).ToArray();

                // Фильтруем объекты: если пришел фильтр по ИД-шникам где
                // LinkedObjects - объекты которые фильтруем
                // LinkObjects - объекты по которым фильтруем
                // Нам достаточно чтобы LinkObjects содержал только подмножество запрошенных объектов
                // А не вообще все 
                if (data.ObjectsIds.TrueForAll(id => groupSourceIds.Contains(id)))
                {
                    // A target is kept only when every requested id appears among its sources.
                    // Example: with ids [1, 2], target 7 linked from 1 and 2 is kept, while target
                    // 8 linked only from 1 is dropped. Requested ids that were not found still
                    // count, so a single unknown id excludes every target.
                    result.Add(grouping.First().Item2.ToDto());
                }
            }

            return Ok(result);
        }

        /// <summary>
        /// Получение массива всех локаций из привязки.
        /// </summary>
        /// <param name="context">Контекст пользователя на сервере.</param>
        /// <param name="linkIds">Идентификаторы привязок.</param>
        /// <param name="cancellationToken">Токен отмены.</param>
        [HttpPost("find-all-polynom-locations")]
        [Consumes("application/json")]
        [Produces("application/json")]
        [ProducesResponseType(StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status404NotFound)]
        [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status422UnprocessableEntity)]
        public async Task<ActionResult<List<string>>> FindAllPolynomLocations([FromHeader(Name = "tech-data-context")] TechDataContextDto context, [FromBody] List<int> linkIds, CancellationToken cancellationToken)
        {
            // Links are loaded in one call. Ids that are not found are simply absent from the
            // list.
            List<ITechObjectsLink> links = (await _Repository.ObjectsLinks.GetByIds(linkIds, cancellationToken)).ToList();

            var foundIds = new HashSet<int>(links.Select(l => l.Id));

            // Returns 404 only when none of the requested ids was found. A partial match continues
            // with the links that were found. An empty linkIds list also returns 404, because All
            // is true on an empty sequence.
            if (linkIds.All(id => !foundIds.Contains(id)))
            {
                return Problem(Resources.NotFoundLinkById, statusCode: StatusCodes.Status404NotFound);
            }

            // The loaded links must pass the BatchOperations hierarchy check before any attribute
            // is read.
            if (!_Repository.BatchOperations.IsHierarchyValid(links, true))
            {
                return Problem(Resources.IncorrectSequenceOfLinks, statusCode: StatusCodes.Status422UnprocessableEntity);
            }

            List<string> result = new List<string>();
            // Limits how many links have their attributes read at the same time to
            // Globals.BatchSize. Tasks for all links start at once, but they wait on this
            // semaphore.
            SemaphoreSlim semaphore = new SemaphoreSlim(Globals.BatchSize);
            List<Task> tasks = new List<Task>();

            foreach (ITechObjectsLink? link in links)
            {
                // Each link gets its own task. The shared result list is locked because several
                // tasks append to it concurrently.
                tasks.Add(Task.Run(async () =>
                {
                    // The wait sits outside the try block, so Release in finally runs only after a
                    // successful wait. A cancelled wait releases nothing.
                    await semaphore.WaitAsync(cancellationToken);
                    try
                    {
                        var linkAttributes = (await link.Attributes.GetAll(cancellationToken)).ToList();
                        var parentAttributes = (await link.Object1.Attributes.GetAll(cancellationToken)).ToList();
                        var childAttributes = (await link.Object2.Attributes.GetAll(cancellationToken)).ToList();

                        // Attributes are read before this step, so GetLocations itself does no
                        // I/O.
                        var locations = GetLocations(link, linkAttributes, parentAttributes, childAttributes);
                        lock (result)
                        {
                            result.AddRange(locations);
                        }
                    }
                    finally
                    {
                        semaphore.Release();
                    }
                }, cancellationToken));
            }

            // An exception or cancellation in any task surfaces here and ends the request.
            await Task.WhenAll(tasks);

            // Entries follow the order in which tasks finish, so the output order can differ
            // between calls. Distinct removes values shared by several links, such as a parent
            // that is Object1 of two links.
            return Ok(result.Distinct().ToList());
        }

        /// <summary>
        /// Метод для получения объекта по идентификатору по результату ввода идентфикатора,
        /// </summary>
        /// <param name="id"> Идентификатор объекта.</param> 
        /// <param name="cancellationToken">Токен отмены.</param>
        [HttpPost("get-by-id")]
        [Consumes("application/json")]
        [Produces("application/json")]
        [ProducesResponseType(StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status404NotFound)]
        public async Task<ActionResult<TechObjectsTreeItemDto>> GetObjectById([FromBody] int id, CancellationToken cancellationToken)
        {
            ITechObject? obj = await _Repository.Objects.GetById(id, cancellationToken);

            if (obj == null)
            {
                return Problem(string.Empty, statusCode: StatusCodes.Status404NotFound);
            }

            // A positive RuleId enables dynamic mode, in which the object may be replaced by the
            // version that the rule selects.
            if (_Repository.Context.DynamicModeSettings.RuleId > 0)
            {
                ITechObjectDynamicModeStatus? status = await _Repository.ObjectsDynamicLinks.GetObjectDynamicStatus(obj.Type.Name, obj.Name, cancellationToken);

                if (status is { SatisfiesDynamicRule: true })
                {
                    // Uses the first listed version id. If no version id is listed, FirstOrDefault
                    // yields 0, and 0 is passed as the id.
                    obj = await _Repository.Objects.GetById(status.VersionIds.FirstOrDefault(), cancellationToken);

                    if (obj == null)
                    {
                        return Problem(string.Empty, statusCode: StatusCodes.Status404NotFound);
                    }
                }
            }

            // No link is passed, so the tree item holds only the object, its display name and, in
            // dynamic mode, its dynamic status.
            return await ConvertToTechObjectTree(obj, null, cancellationToken);
        }

        /// <summary>
        /// Проверка существования объекта для создания или дублирования.
        /// </summary>
        [HttpPost("exists")]
        [Consumes("application/json")]
        [Produces("application/json")]
        [ProducesResponseType(StatusCodes.Status204NoContent)]
        [ProducesResponseType(typeof(ValidationProblemDetails), StatusCodes.Status422UnprocessableEntity)]
        public async Task<ActionResult> ExistsObject([FromBody] ExistsObjectRequestDto data, CancellationToken cancellationToken)
        {
            // Errors are keyed by request property names so a client can attach them to fields.
            // The first failing check returns immediately.
            ModelStateDictionary validationErrors = new();

            var objectType = _Repository.Model.ObjectsTypes.GetById(data.TypeId);

            if (objectType is null)
            {
                validationErrors.AddModelError(nameof(data.TypeId), Resources.NotFoundTypeById);
                return ValidationProblem(validationErrors);
            }
            else if (!_Repository.Objects.CanCreate(objectType))
            {
                // The create permission for the default state is checked before the name lookup is
                // made.
                validationErrors.AddModelError(nameof(data.TypeId), Resources.NoAccessToCreateObjectOfThisTypeInDefaultState);
                return ValidationProblem(validationErrors);
            }

            // A duplicate name for the type gives 422 on Name. A 204 response means the type
            // exists, creation is allowed and the name is free.
            if (await _Repository.Objects.Exists(objectType, data.Name, cancellationToken))
            {
                validationErrors.AddModelError(nameof(data.Name), Resources.SimilarObjectAlreadyExistsInDatabase);
                return ValidationProblem(validationErrors);
            }

            return NoContent();
        }

        /// <summary>
        /// Метод для создания объекта из строк графа дерева (из строки графа типа проектной попоки).
        /// </summary>
        [HttpPost("create")]
        [ProducesResponseType(StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status400BadRequest)]
        [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status404NotFound)]
        [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status422UnprocessableEntity)]
        public async Task<ActionResult<TechObjectDto>> CreateObject([FromHeader(Name = "tech-data-context")] TechDataContextDto context, [Required][FromBody] CreateObjectRequestDto data, CancellationToken cancellationToken)
        {
            var type = _Repository.Model.ObjectsTypes.GetById(data.TypeId);
            if (type is null)
            {
                // Unlike ExistsObject, a missing type is reported here as 404 rather than as a
                // validation problem.
                return NotFound(Resources.NotFoundTypeById);
            }

            if (string.IsNullOrEmpty(data.Name))
            {
                return BadRequest(Resources.ObjectNameMustNotBeEmpty);
            }

            // The access check runs before the checkout is created and connected.
            if (!_Repository.Objects.CanCreate(type))
            {
                return Problem(Resources.NoAccessToCreateObjectOfThisTypeInDefaultState);
            }

            // A new checkout is created and connected before Create, so the object is made while
            // the checkout is connected. ApplyChanges then applies that checkout's changes.
            ITechCheckout newCheckout = await _Repository.Checkouts.Create(cancellationToken);
            await newCheckout.Connect(cancellationToken);

            var standaloneObject = await _Repository.Objects.Create(type, data.Name, cancellationToken);

            await newCheckout.ApplyChanges(cancellationToken);

            TechObjectDto objectDto = standaloneObject.ToDto();
            // The response reports CheckoutId 0 once the changes have been applied.
            objectDto.CheckoutId = 0;
            return Ok(objectDto);
        }

        /// <summary>
        /// Множественное удаление объектов (в общем случае удаление записей из TechObjectsLink).
        /// </summary>
        [HttpPost("delete-multiple")]
        [Consumes("application/json")]
        [Produces("application/json")]
        [ProducesResponseType(StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status404NotFound)]
        [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status422UnprocessableEntity)]
        public async Task<ActionResult<IReadOnlyList<DeleteObjectResponseDto>>> DeleteMultiple([FromHeader(Name = "tech-data-context")] TechDataContextDto context, [FromBody] IReadOnlyList<DeleteObjectRequestDto> data, CancellationToken cancellationToken)
        {
            // Resolved once per request, before the loop. It throws InvalidOperationException when
            // the context type is a technology but its object cannot be loaded or is not a
            // technology.
            TechTemplatedType templatedType = await GetTechnologyTemplatedTypeInContext(cancellationToken);

            List<DeleteObjectResponseDto> results = new();
            // Holds Object1 of every link deletion, so those objects' children can be renumbered
            // after all deletions are done.
            List<ITechObject> parents = new();

            // Items are handled in order, and each one adds one response entry. The exception is
            // DeleteStandaloneObject, which can throw and end the whole request.
            foreach (DeleteObjectRequestDto? objData in data)
            {
                ITechObject? obj = await _Repository.Objects.GetById(objData.ObjectId, cancellationToken);

                if (obj is null)
                {
                    results.Add(new DeleteObjectResponseDto
                    {
                        Object = new TechObjectDto { Id = objData.ObjectId },
                        WasDelete = false,
                        ErrorsMessages = new List<string>(1) { Resources.NotFoundObjectById }
                    });

                    continue;
                }

                // Without a link id, only an item that also has no parent is deleted as a
                // standalone object. An item with a parent but no link is reported as an error.
                if (!objData.LinkId.HasValue)
                {
                    if (!objData.ParentId.HasValue)
                    {
                        results.Add(await DeleteStandaloneObject(obj, cancellationToken));
                    }
                    else
                    {
                        results.Add(new DeleteObjectResponseDto
                        {
                            Object = obj.ToDto(),
                            WasDelete = false,
                            ErrorsMessages = new List<string>(1)
                            {
                                Resources.LinkIdIsEmpty
                            }
                        });
                    }
                }
                else
                {
                    ITechObjectsLink? link = await _Repository.ObjectsLinks.GetById(objData.LinkId.Value, cancellationToken);
                    if (link is null)
                    {
                        results.Add(new DeleteObjectResponseDto
                        {
                            Object = new TechObjectDto { Id = objData.ObjectId },
                            WasDelete = false,
                            ErrorsMessages = new List<string>(1) { Resources.NotFoundLinkById }
                        });

                        continue;
                    }

                    TechObjectDeleteResultDto? objDeleteResult;
                    // Prototype technologies delete through the template manager. All other cases
                    // delete the link directly with the true flag.
                    if (templatedType == TechTemplatedType.Prototype)
                    {
                        objDeleteResult = await _Repository.TemplateManager.DeleteObjectFromPrototypeTechnology(link, cancellationToken);
                    }
                    else
                    {
                        objDeleteResult = await _Repository.Objects.Delete(link, true, cancellationToken);
                    }

                    // The parent is recorded whether or not the deletion succeeded, so it is
                    // renumbered in either case.
                    parents.Add(link.Object1);

                    results.Add(new DeleteObjectResponseDto
                    {
                        Object = objDeleteResult.Object,
                        WasDelete = objDeleteResult.WasDelete,
                        ErrorsMessages = objDeleteResult.ErrorsMessages
                    });
                }
            }

            // Keeps one parent per id, taking the first instance, so each parent is renumbered
            // once. Example: deleting three links under parent 5 renumbers parent 5 a single time.
            var uniqueParents = parents.GroupBy(item => item.Id)
                                        .Select((IGrouping<int, ITechObject> group) => group.First())
                                        .ToList();

            foreach (var parent in uniqueParents)
            {
                // Uses the Filter of the first request item whose ParentId matches this parent.
                // The filter is null when no item names that parent.
                var filter = data.FirstOrDefault(item => item.ParentId == parent.Id)?.Filter;
                await parent.RenumerateChildren(filter, cancellationToken);
            }

            return Ok(results);
        }

        /// <summary>
        /// Collects non-empty ExternalId values in a fixed order: link attributes, parent object,
        /// parent attributes, child object, child attributes. Duplicates are kept here, and the
        /// caller removes them with Distinct.
        /// </summary>
        private static List<string> GetLocations(ITechObjectsLink link, List<ITechObjectsLinkAttribute> linkAttributes,
            List<ITechObjectAttribute> parentAttributes, List<ITechObjectAttribute> childAttributes)
        {
            var result = new List<string>();
            result.AddRange(linkAttributes
                .Where(item => !string.IsNullOrEmpty(item.ExternalId))
                .Select(item => item.ExternalId ?? string.Empty));

            if (!string.IsNullOrEmpty(link.Object1.ExternalId))
            {
                result.Add(link.Object1.ExternalId);
            }

            result.AddRange(parentAttributes
                .Where(item => !string.IsNullOrEmpty(item.ExternalId))
                .Select(item => item.ExternalId ?? string.Empty));

            if (!string.IsNullOrEmpty(link.Object2.ExternalId))
            {
                result.Add(link.Object2.ExternalId);
            }

            result.AddRange(childAttributes
                .Where(item => !string.IsNullOrEmpty(item.ExternalId))
                .Select(item => item.ExternalId ?? string.Empty));

            return result;
        }

        /// <summary>
        /// Returns NotTemplate when the context type is not a technology. Only in the technology
        /// case is the context object loaded, validated and asked for its template kind.
        /// </summary>
        private async Task<TechTemplatedType> GetTechnologyTemplatedTypeInContext(CancellationToken cancellationToken)
        {
            TechTemplatedType templatedType = TechTemplatedType.NotTemplate;
            if (IsObjectTypeTechnology())
            {
                ITechObject? tech = await _Repository.Objects.GetById(_Repository.Context.ObjectId, cancellationToken);

                if (tech is null)
                {
                    throw new InvalidOperationException(Resources.NotFoundTechnologyById);
                }

                if (!tech.IsInstanceOf(_COMMON_TECHNOLOGY_TYPE))
                {
                    throw new InvalidOperationException(Resources.ThisObjectIsNotTechnology);
                }

                templatedType = await _Repository.TemplateManager.GetTechnologyTemplatedType(tech, cancellationToken);
            }

            return templatedType;
        }

        /// <summary>
        /// Refuses deletion with UnprocessableEntityException when the object has any
        /// reverse-direction link. The object's name is HTML-encoded and wrapped in bold tags
        /// inside the message.
        /// </summary>
        private async Task<DeleteObjectResponseDto> DeleteStandaloneObject(ITechObject? obj,
            CancellationToken cancellationToken)
        {
            var links = await obj.Links.GetAllByDirection(TechObjectsTypesLinkDirection.Reverse, cancellationToken);
            if (links.Any())
            {
                throw new UnprocessableEntityException(string.Format(Resources.NeedLoodsmanForDelete, "<b>" + System.Net.WebUtility.HtmlEncode(obj.Name) + "</b>"));
            }

            // Deletes by object id with the true flag and copies the repository result unchanged
            // into the response entry.
            TechObjectDeleteResultDto objDeleteResult = await _Repository.Objects.Delete(obj.Id, true, cancellationToken);

            return new()
            {
                Object = objDeleteResult.Object,
                WasDelete = objDeleteResult.WasDelete,
                ErrorsMessages = objDeleteResult.ErrorsMessages
            };
        }

        /// <summary>
        /// Проверка типа объекта в текущем контексте.
        /// </summary>
        private bool IsObjectTypeTechnology()
        {
            // Returns false when the context type id is unknown or the common technology type is
            // missing from the model. Otherwise it returns true when the context type derives from
            // the common technology type.
            var contextType = _Repository.Model.ObjectsTypes.GetById(_Repository.Context.TypeId);

            if (contextType is null)
            {
                return false;
            }

            var commonTechnologyType = _Repository.Model.ObjectsTypes.GetByName(_COMMON_TECHNOLOGY_TYPE);
            return commonTechnologyType is not null && contextType.IsDerivedFrom(commonTechnologyType);
        }

        /// <summary>
        /// Преобразование <see cref="ITechObject"/>/> в <see cref="TechObjectsTreeItemDto"/>. 
        /// </summary>
        private async Task<TechObjectsTreeItemDto> ConvertToTechObjectTree(ITechObject obj, ITechObjectsLink? link, CancellationToken cancellationToken)
        {
            // The display name comes from the link's Object2 when a link is given, and from the
            // object otherwise. An empty string leaves the name set by ToDto.
            var result = new TechObjectsTreeItemDto
            {
                SourceObject = obj.ToDto()
            };

            string? dynamicObjectDisplayName = link is not null ? await link.Object2.ToStringAsync() : await obj.ToStringAsync();
            if (!string.IsNullOrEmpty(dynamicObjectDisplayName))
            {
                result.SourceObject.DisplayName = dynamicObjectDisplayName;
            }

            // The dynamic status is added only when dynamic mode is on, just as GetObjectById
            // checks before swapping versions.
            if (_Repository.Context.DynamicModeSettings.RuleId > 0)
            {
                await AddDynamicStatus(obj, result, cancellationToken);
            }

            if (link is null)
            {
                return result;
            }

            // Finds the links from the link's Object1 to obj. The first match supplies the ids and
            // the link DTO, and when there is no match the basic item is returned.
            var links = await link.Object1.Links.Find(obj, cancellationToken);
            var newLink = links.FirstOrDefault();

            if (newLink is null)
            {
                return result;
            }

            if (string.IsNullOrEmpty(_LINK_OPER_LINK_TYPE))
            {
                return result;
            }

            // Looks up direct static links of both assignment link types from the linked object in
            // a single query.
            var usesLinks = await _Repository.ObjectsStaticLinks.Find(
                new List<ITechObject> { newLink.Object2 },
                new List<string> { _LINK_OPER_LINK_TYPE, _TEMPLATE_OPER_LINK_TYPE },
                TechObjectsTypesLinkDirection.Direct, cancellationToken);

            // The link fields are set before uses-links are checked, so they are present even when
            // no uses-link exists.
            result.LinkId = newLink.Id;
            result.ObjectsTypesLinkId = newLink.ObjectsTypesLink.LinkType.Id;
            result.Link = newLink.ToDto();

            if (!usesLinks.Any())
            {
                return result;
            }

            // Example: " A ; B" yields "A" and "B".
            var operationTypes = _LINK_OPER_TYPES.Split(";")
                                                .Select(item => item.Trim());

            // Technologies are listed only when the linked object is one of the configured
            // operation types. Only uses-links of the operation link type that start at obj and
            // end at a technology are included.
            if (operationTypes.Any() && newLink.Object2.IsInstanceOfAny(operationTypes))
            {
                result.AssignedTechnologies = usesLinks.Where(usesLink => usesLink.ObjectsTypesLink.LinkType.Name == _LINK_OPER_LINK_TYPE &&
                                                                            usesLink.Object1.Id == obj.Id &&
                                                                            usesLink.Object2.IsInstanceOf(_COMMON_TECHNOLOGY_TYPE))
                                                        .Select(usesLink => usesLink.Object2.Id)
                                                        .ToList();
            }

            // Operations are listed only for an operation object, taken from uses-links of the
            // template link type that start at obj and end at an operation.
            if (newLink.Object2.IsInstanceOf(_COMMON_OPERATION_TYPE))
            {
                result.AssignedOperations = usesLinks.Where(usesLink => usesLink.ObjectsTypesLink.LinkType.Name == _TEMPLATE_OPER_LINK_TYPE &&
                                                                        usesLink.Object1.Id == obj.Id &&
                                                                        usesLink.Object2.IsInstanceOf(_COMMON_OPERATION_TYPE))
                                                    .Select(usesLink => usesLink.Object2.Id)
                                                    .ToList();
            }

            return result;
        }

        private async Task AddDynamicStatus(ITechObject obj, TechObjectsTreeItemDto dto, CancellationToken cancellationToken)
        {
            // The status is fetched by type name and object name, the same way GetObjectById does.
            // The DTO version becomes the versions joined with commas; for example, versions 2 and
            // 3 give "2,3".
            ITechObjectDynamicModeStatus? status = await _Repository.ObjectsDynamicLinks.GetObjectDynamicStatus(obj.Type.Name, obj.Name, cancellationToken);
            dto.DynamicStatus = status.ToDto();
            dto.SourceObject.Version = string.Join(',', status.Versions);
        }
    }
}
