/*
 * Serves authenticated POST endpoints under /api for technology objects kept in an
 * ITechDataRepository. They list and fetch technologies, list a prototype with its single
 * variants, fill a structure from a template, unlink from a template, renumber child links and
 * collect operations in order. Type, link and attribute names come from string fields marked
 * TechConstant, which the constructor fills from the repository model, and every handler reads
 * them. Handlers load objects, map them through GetTechnologies or ConvertDto, then add display
 * names from ToStringAsync, dynamic status when a dynamic rule is active, and link data.
 * Per-object work runs in tasks throttled by a SemaphoreSlim of Globals.BatchSize slots.
 */
using System.Collections.Concurrent;
using System.ComponentModel.DataAnnotations;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.IdentityModel.Tokens;
using Welletec.ComplexValues;
using Welletec.Vertical.Core;

namespace Welletec.Vertical.Web.Server
{
    /// <summary>
    /// Every route is relative to /api, and [Authorize] requires an authenticated caller before any
    /// handler runs.
    /// </summary>
    [Route("/api")]
    [ApiController]
    [Authorize]
    internal class TechnologiesController : ControllerBase
    {
        /// <summary>
        /// Single source for model metadata, objects, links, checkouts, dynamic mode settings and
        /// batch operations; all handlers and helpers share it.
        /// </summary>
        private readonly ITechDataRepository _Repository;

        /// <summary>
        /// Each TechConstant field starts empty and gets its value only when the constructor calls
        /// FillConstantFieldsValues; the values are compared with type names, passed to
        /// IsInstanceOf or used as link type names in Find calls.
        /// </summary>
        [TechConstant]
        private readonly string _COMMON_TECHNOLOGY_TYPE = string.Empty;

        [TechConstant]
        private readonly string _COMMON_WORKSHOP_TYPE = string.Empty;

        [TechConstant]
        private readonly string _POSITION_CONTROL_LINK_ATTR = string.Empty;

        [TechConstant]
        private readonly string _PROTOTYPE_VARIATIVE_LINK_TYPE = string.Empty;

        [TechConstant]
        private readonly string _TEMPLATE_LINK_TYPE = string.Empty;

        [TechConstant]
        private readonly string _TEMPLATE_OPER_LINK_TYPE = string.Empty;

        [TechConstant]
        private readonly string _COMMON_OPERATION_TYPE = string.Empty;

        [TechConstant]
        private readonly string _COMMON_GROUP_OPERATION_TYPE = string.Empty;

        [TechConstant]
        private readonly string _COMMON_TECHNOLOGY_OPER_LINK_TYPE = string.Empty;

        [TechConstant]
        private readonly string _COMMON_TECHNOLOGY_WORKSHOP_LINK_TYPE = string.Empty;


        public TechnologiesController(ITechDataRepository repository)
        {
            _Repository = repository;
            // Must run after _Repository is assigned, because it reads the model's constants; it
            // is handed this controller so it can populate the TechConstant fields below that
            // every handler relies on.
            _Repository.Model.Constants.FillConstantFieldsValues(this);
        }

        [HttpPost("technologies/get-all")]
        [Consumes("application/json")]
        [Produces("application/json")]
        [ProducesResponseType(200)]
        public async Task<ActionResult<IReadOnlyList<TechnologyDto>>> GetTechnologies([FromBody] string filterName, CancellationToken cancellationToken)
        {
            // Looks up the base technology type by exact name; when the model has no such type the
            // endpoint answers 200 with an empty list rather than an error.
            var type = _Repository.Model.ObjectsTypes.FirstOrDefault(item => item.Name == _COMMON_TECHNOLOGY_TYPE);
            if (type == null)
            {
                return Ok(Enumerable.Empty<TechnologyDto>());
            }

            // Only the base type and its direct subtypes are searched. Example: with base id 5, a
            // type with BaseId 5 is included, but a type whose BaseId is 7, where type 7 derives
            // from 5, is not.
            List<ITechObjectType> types = new List<ITechObjectType> { type };
            types.AddRange(_Repository.Model.ObjectsTypes.Where(item => item.BaseId == type.Id));
            var objectsList = await _Repository.Objects.GetAllByTypes(types, filterName, cancellationToken);
            // A null result from GetAllByTypes is treated like an empty one and yields an empty
            // list.
            var objects = objectsList?.ToList();
            if (objects == null || !objects.Any())
            {
                return Ok(new List<TechnologyDto>());
            }

            List<TechnologyDto> dto = await GetTechnologies(objects, cancellationToken);
            return Ok(dto);
        }

        [HttpPost("technologies/get-by-id")]
        [Consumes("application/json")]
        [Produces("application/json")]
        [ProducesResponseType(200)]
        [ProducesResponseType(typeof(ProblemDetails), 400)]
        [ProducesResponseType(typeof(ProblemDetails), 404)]
        public async Task<ActionResult<TechnologyDto>> GetTechnology([FromBody] int id, CancellationToken cancellationToken)
        {
            // Id 0 is answered as not found without querying the repository.
            if (id == 0)
            {
                return Problem(string.Empty, statusCode: 404);
            }

            var technology = await _Repository.Objects.GetById(id, cancellationToken);
            if (technology == null)
            {
                return Problem(string.Empty, statusCode: 404);
            }

            // Objects that exist but are not technologies get 400 with a localized message instead
            // of 404.
            if (technology.IsInstanceOf(_COMMON_TECHNOLOGY_TYPE) == false)
            {
                return Problem(Resources.ThisObjectIsNotTechnology, statusCode: 400);
            }

            // Builds the base DTO, including templated type and connected technologies, from the
            // object exactly as loaded.
            List<TechnologyDto> dtoList = await GetTechnologies(
                new List<ITechObject> { technology },
                cancellationToken
            );
            TechnologyDto dto = dtoList[0];

            // Only with an active dynamic rule (RuleId above 0). When the object's status
            // satisfies the rule, the object is swapped for the version whose id comes first in
            // VersionIds and the DTO is rebuilt from it. If that lookup returns null, technology
            // becomes null and the check below answers 404.
            if (_Repository.Context.DynamicModeSettings.RuleId > 0)
            {
                var dynamicStatus = await _Repository.ObjectsDynamicLinks
                    .GetObjectDynamicStatus(technology.Type.Name, technology.Name, cancellationToken);

                if (dynamicStatus?.SatisfiesDynamicRule == true)
                {
                    technology = await _Repository.Objects.GetById(dynamicStatus.VersionIds.FirstOrDefault(), cancellationToken);
                    if (technology != null)
                    {
                        dtoList = await GetTechnologies(
                            new List<ITechObject> { technology },
                            cancellationToken
                        );
                        dto = dtoList[0];
                    }
                }

                // The status is attached whether or not the rule was satisfied, to whichever DTO
                // is current at this point.
                if (dynamicStatus != null)
                {
                    dto.DynamicStatus = dynamicStatus.ToDto();
                }
            }

            // Only the version swap above can leave technology null here.
            if (technology == null)
            {
                return Problem(string.Empty, statusCode: 404);
            }

            // A Single technology may have several prototype/variative links (in either direction)
            // only if every link's Object1 is a version of the first link's Object1. Example:
            // links from versions 1 and 2 of one prototype pass; a link from an unrelated
            // technology gives 400.
            if (dto.TemplatedType == TechTemplatedType.Single)
            {
                var links = await technology.Links.Find(_PROTOTYPE_VARIATIVE_LINK_TYPE, TechObjectsTypesLinkDirection._BothDirection, cancellationToken);
                if (links.Count() > 1)
                {
                    var parent = links.FirstOrDefault()?.Object1;
                    if (parent != null)
                    {
                        var allObjectsVersions = await parent.GetAllVersions(cancellationToken);
                        if (links.All(link => allObjectsVersions.Any(version => version.Id == link.Object1.Id)) == false)
                        {
                            return Problem(Resources.SingleTechnologyLinksSeveralTemplatedTechnologies, statusCode: 400);
                        }
                    }
                }
            }

            // Skipped when the template link type constant is empty. Otherwise it replaces the
            // ConnectedTechnologies set by GetTechnologies with ids taken from the possibly
            // swapped object: targets of its outgoing template links that are technologies.
            if (string.IsNullOrEmpty(_TEMPLATE_LINK_TYPE) == false)
            {
                var linkToTemplates = await technology.Links.Find(_TEMPLATE_LINK_TYPE, TechObjectsTypesLinkDirection.TargetObject, cancellationToken);
                dto.ConnectedTechnologies = linkToTemplates.Any()
                    ? linkToTemplates
                        .Where(item => item.Object2.IsInstanceOf(_COMMON_TECHNOLOGY_TYPE))
                        .Select(item => item.Object2.Id)
                        .ToList()
                    : new List<int>();
            }

            // A positive CheckoutId marks a checked-out object; the date stays null if no checkout
            // record is found.
            if (technology.CheckoutId > 0)
            {
                var checkout = await _Repository.Checkouts.GetById(technology.CheckoutId, cancellationToken);
                dto.CheckoutDate = checkout?.CreationDate;
            }

            // Recomputed for the final object, since the swap may have changed it; an empty result
            // keeps the existing name.
            var displayName = await technology.ToStringAsync();
            if (string.IsNullOrEmpty(displayName) == false)
            {
                dto.DisplayName = displayName;
            }

            return dto;
        }

        [HttpPost("technologies/{id:int}/get-templated-parts")]
        [Consumes("application/json")]
        [Produces("application/json")]
        [ProducesResponseType(200)]
        [ProducesResponseType(typeof(ProblemDetails), 400)]
        [ProducesResponseType(typeof(ProblemDetails), 404)]
        public async Task<ActionResult<IReadOnlyList<TechnologyDto>>> GetTechnologyTemplatedParts([FromRoute] int id, CancellationToken cancellationToken)
        {
            // Id 0 is answered as not found without querying the repository.
            if (id == 0)
            {
                return Problem(string.Empty, statusCode: 404);
            }

            var technology = await _Repository.Objects.GetById(id, cancellationToken);
            if (technology == null)
            {
                return Problem(string.Empty, statusCode: 404);
            }

            if (technology.IsInstanceOf(_COMMON_TECHNOLOGY_TYPE) == false)
            {
                return Problem(Resources.ThisObjectIsNotTechnology, statusCode: 400);
            }

            List<TechnologyDto> result = new List<TechnologyDto>();

            List<TechnologyDto> dtoList = await GetTechnologies(
                new List<ITechObject> { technology },
                cancellationToken
            );
            TechnologyDto dto = dtoList[0];

            // A non-templated technology yields an empty list with status 200.
            if (dto.TemplatedType == TechTemplatedType.None)
            {
                return result;
            }

            // A Multiple technology is its own prototype; for a Single one the prototype is
            // resolved through TemplateManager, and an empty list is returned if there is none.
            ITechObject? techObject = technology;

            if (dto.TemplatedType == TechTemplatedType.Single)
            {
                techObject = await _Repository.TemplateManager.GetPrototypeTechnology(technology, cancellationToken);
                if (techObject == null)
                {
                    return result;
                }
            }

            // The prototype is always the first entry and is marked Multiple, whichever of the two
            // the requested technology was.
            TechnologyDto singleDtoItem = ConvertDto(techObject);
            if (_Repository.Context.DynamicModeSettings.RuleId > 0)
            {
                var dynamicStatus = await _Repository.ObjectsDynamicLinks
                    .GetObjectDynamicStatus(techObject.Type.Name, techObject.Name, cancellationToken);

                singleDtoItem.DynamicStatus = dynamicStatus.ToDto();
                // The prototype's versions are sorted and joined with commas. Example: versions 3,
                // 1, 2 become "1,2,3".
                singleDtoItem.Version = String.Join(',', dynamicStatus.Versions.Order());
            }

            singleDtoItem.TemplatedType = TechTemplatedType.Multiple;
            var templatedDisplayName = techObject.ToStringAsync();
            if (string.IsNullOrEmpty(templatedDisplayName.Result) == false)
            {
                singleDtoItem.DisplayName = templatedDisplayName.Result;
            }

            result.Add(singleDtoItem);
            // Stops after the prototype entry when its dynamic status does not satisfy the rule,
            // so no singles are listed.
            if (singleDtoItem.DynamicStatus.SatisfiesDynamicRule == false)
            {
                return result;
            }

            // Outgoing prototype/variative links; each link's Object2 is one single variant.
            var links = await GetSinglesTechnologiesLinks(techObject, cancellationToken);

            var semaphore = new SemaphoreSlim(Globals.BatchSize, Globals.BatchSize);
            var tasks = new List<Task>();

            // Each single's DTO is added to result right away in link order, with LinkId set. Its
            // display name and dynamic status are filled in later by a throttled task, and they
            // are complete once WhenAll returns.
            foreach (var single in links)
            {
                var singleDto = ConvertDto(single.Object2);
                singleDto.TemplatedType = TechTemplatedType.Single;
                singleDto.LinkId = single.Id;
                tasks.Add(Task.Run(async () =>
                {
                    await semaphore.WaitAsync();
                    var displayName = single.Object2.ToStringAsync();
                    if (string.IsNullOrEmpty(displayName.Result) == false)
                    {
                        singleDto.DisplayName = displayName.Result;
                    }
                    AddDynamicStatus(single, singleDto);
                }, cancellationToken).ContinueWith(a => semaphore.Release()));
                result.Add(singleDto);
            }

            await Task.WhenAll(tasks);
            return result;
        }

        [HttpPost("technologies/{id:int}/fill-structure-by-template")]
        [Consumes("application/json")]
        [Produces("application/json")]
        [ProducesResponseType(200)]
        [ProducesResponseType(typeof(ProblemDetails), 400)]
        [ProducesResponseType(typeof(ProblemDetails), 404)]
        [ProducesResponseType(typeof(ProblemDetails), 422)]
        public async Task<ActionResult<FillStructureByTemplateResponseDto>> FillStructureByTemplate(
            [FromRoute] int id, [FromBody] int templateRootId, CancellationToken cancellationToken
        )
        {
            try
            {
                // Using the same id as target and template is rejected with 422 before anything is
                // loaded.
                if (id == templateRootId)
                {
                    return Problem(Resources.TemplateEqualsToTarget, statusCode: 422);
                }

                // Both objects are loaded in one call and then matched by Id, so the order of the
                // returned list does not matter.
                IReadOnlyList<ITechObject?> objects = await _Repository.Objects.GetByIds(new[] { id, templateRootId }, cancellationToken);
                ITechObject? targetRoot = objects.FirstOrDefault(obj => obj?.Id == id);
                if (targetRoot == null)
                {
                    return Problem(Resources.NotFoundObjectById, statusCode: 404);
                }
                ITechObject? templateRoot = objects.FirstOrDefault(obj => obj?.Id == templateRootId);
                if (templateRoot == null)
                {
                    return Problem(Resources.NotFoundObjectById, statusCode: 404);
                }

                // Both validations run concurrently. Awaiting WhenAll rethrows an exception from
                // either one, and its message becomes the 422 detail.
                FillStructureByTemplateHelper helper = new FillStructureByTemplateHelper(_Repository);
                try
                {
                    await Task.WhenAll(
                        helper.ValidateTemplateRoot(templateRoot, cancellationToken),
                        helper.ValidateTargetRoot(targetRoot, cancellationToken)
                    );
                }
                catch (Exception e)
                {
                    return Problem(e.Message, statusCode: 422);
                }

                // Copy results are merged: all descriptions are concatenated, and each non-null
                // link is converted to a DTO.
                var copyResults = await helper.FillStructureByTemplate(targetRoot, templateRoot, cancellationToken);
                var result = new FillStructureByTemplateResponseDto();
                foreach (var copyResult in copyResults)
                {
                    result.Descriptions.AddRange(copyResult.Descriptions);
                    if (copyResult.Link != null)
                    {
                        result.Links.Add(copyResult.Link.ToDto());
                    }
                }
                return Ok(result);
            }
            catch (Exception e)
            {
                return Problem(e.Message, statusCode: 422);
            }
        }

        [HttpPost("technologies/{id:int}/unlink-from-template")]
        [ProducesResponseType(200)]
        [ProducesResponseType(typeof(ProblemDetails), 400)]
        [ProducesResponseType(typeof(ProblemDetails), 404)]
        [ProducesResponseType(typeof(ProblemDetails), 422)]
        public async Task<ActionResult<IReadOnlyList<DeleteObjectResponseDto>>> UnlinkFromTemplate([FromRoute][Required]int id,
            [FromBody] bool deleteObjects, CancellationToken cancellationToken)
        {
            var obj = await _Repository.Objects.GetById(id, cancellationToken);
            if (obj is null)
            {
                return Problem(Resources.NotFoundObjectById, statusCode: 404);
            }

            // Workshops are accepted as well as technologies.
            if (obj.IsInstanceOfAny(new[] { _COMMON_WORKSHOP_TYPE, _COMMON_TECHNOLOGY_TYPE}) == false)
            {
                return Problem(Resources.ObjectIsNotTechnology, statusCode: 422);
            }

            // The object must have at least one outgoing template link; otherwise it is treated as
            // not created from a template (422).
            var objLinks = await obj.Links.Find(_TEMPLATE_LINK_TYPE, TechObjectsTypesLinkDirection.TargetObject, cancellationToken);
            if (objLinks.Any() == false)
            {
                return Problem(Resources.ObjectNotCreatedByTechnology, statusCode: 422);
            }

            List<int> linksIds = new List<int>();
            List<int> templateLinkIds = new List<int>();
            var technologyOperationsLinks = new List<ITechObjectsLink>();
            // Finds operations linked from the object by the technology-operation link, then the
            // template-operation links leaving those operations.
            var operations = await obj.Repository.ObjectsStaticLinks.Find(
                obj,
                _COMMON_TECHNOLOGY_OPER_LINK_TYPE,
                _COMMON_OPERATION_TYPE,
                TechObjectsTypesLinkDirection.TargetObject,
                cancellationToken
            );
            var operationsObjects = operations.Select(item => item.Object2).ToList();
            var operationsObjectsLinks = await _Repository.ObjectsLinks.Find(
                operationsObjects, 
                _TEMPLATE_OPER_LINK_TYPE,
                TechObjectsTypesLinkDirection.TargetObject,
                cancellationToken);

            // Every template-operation link is queued for deletion. With deleteObjects, the
            // technology-to-operation link whose Object2 is that link's source operation is also
            // collected, and the ! assumes such a link is found.
            foreach (var operationsObjectsLink in operationsObjectsLinks)
            {
                linksIds.Add(operationsObjectsLink.Id);
                if (deleteObjects == true)
                {
                    technologyOperationsLinks.Add(operations.FirstOrDefault(item =>
                        item.Object2.Id == operationsObjectsLink.Object1.Id)!);
                }
            }

            templateLinkIds.AddRange(objLinks.Select(link => link.Id));

            // Stays empty unless objects are deleted, so deleteObjects=false returns an empty
            // list.
            var result = new List<DeleteObjectResponseDto>();
            // Deletions run in order: operation template links first, then the collected
            // operations through their technology links, and the object's own template links last.
            if (linksIds.Any())
            {
                await _Repository.ObjectsLinks.DeleteByIds(linksIds, cancellationToken);
            }

            if (deleteObjects == true && technologyOperationsLinks.Any())
            {
                var deleteResults = await _Repository.Objects.Delete(technologyOperationsLinks, true, cancellationToken);
                result = deleteResults.Select(item => new DeleteObjectResponseDto
                {
                    Object = item.Object,
                    WasDelete = item.WasDelete,
                    ErrorsMessages = item.ErrorsMessages,
                }).ToList();
            }
            if (templateLinkIds.Any())
            {
                await _Repository.ObjectsLinks.DeleteByIds(templateLinkIds, cancellationToken);
            }

            return Ok(result);
        }

        [HttpPost("technologies/{id:int}/renumerate-children-by-types")]
        [Consumes("application/json")]
        [Produces("application/json")]
        [ProducesResponseType(200)]
        [ProducesResponseType(204)]
        [ProducesResponseType(typeof(ProblemDetails), 404)]
        [ProducesResponseType(typeof(ProblemDetails), 422)]
        public async Task<ActionResult> Renumerate(
            [FromHeader(Name = "tech-data-context")] TechDataContextDto context,
            [FromRoute]int id, [FromBody] List<RenumerateChildObjectsRequestDto> dataList,
            CancellationToken cancellationToken
        )
        {
            // Only existence is checked here; the object's type is not verified.
            var technology = await _Repository.Objects.GetById(id, cancellationToken);
            if (technology == null)
            {
                return Problem(Resources.NotFoundTechnologyById, statusCode: 404);
            }

            // A null or empty request list gives 204 and changes nothing.
            if (dataList == null || dataList.Count == 0)
            {
                return NoContent();
            }

            // Candidate parents are all linked children of the technology (the flag passed is
            // true) plus the technology itself.
            var allLinkedChildren = await _Repository.BatchOperations.GetAllLinkedChildren(technology.Id, true, cancellationToken);

            var allObjects = allLinkedChildren.Concat(new[] { technology }).ToList();

            // May be null; then no position values are loaded and links are sorted without them.
            ITechAttributeType? attrType = _Repository.Model.AttributesTypes.GetByName(_POSITION_CONTROL_LINK_ATTR);
            var allErrors = new ConcurrentBag<string>();

            // Entries are processed one after another. An entry is skipped without error when it
            // is null, has no NumeratorId, names an unknown numerator, matches no parent objects,
            // or its numerator has no parameters or no link types on the first parameter.
            foreach (var data in dataList)
            {
                if (data == null)
                {
                    continue;
                }

                if (data.NumeratorId.HasValue == false)
                {
                    continue;
                }

                var numerator = _Repository.Model.Numerators.GetById(data.NumeratorId.Value);
                if (numerator == null)
                {
                    continue;
                }

                // A parent matches when its type is the numerator's parent type or a direct
                // subtype of it.
                var parentObjects = allObjects.Where(item =>
                    item.Type.Id == numerator.Parent.Id || item.Type.BaseId == numerator.Parent.Id).ToList();

                if (parentObjects.Any() == false)
                {
                    continue;
                }

                if (numerator.Parameters.Any() == false)
                {
                    continue;
                }

                if (numerator.Parameters[0].LinkTypes.Any() == false)
                {
                    continue;
                }

                // Only the first link type of the first parameter is used. Outgoing links from all
                // parents are fetched in one call and grouped by source object id.
                var linksByParent =
                    await _Repository.ObjectsLinks.Find(
                        parentObjects, numerator.Parameters[0].LinkTypes[0].Name, TechObjectsTypesLinkDirection.TargetObject, cancellationToken
                    );

                var linksByParentId = linksByParent.GroupBy(link => link.Object1.Id)
                    .ToDictionary(item => item.Key, item => item.ToList());


                // Maps link id to its position attribute; ToDictionary throws if the same link id
                // appears twice.
                var attributesByLinkId = new Dictionary<int, ITechObjectsLinkAttribute>();
                if (attrType is not null)
                {
                    var attributes = await _Repository.BatchOperations.GetLinksAttributesValues(linksByParent, attrType, cancellationToken);
                    attributesByLinkId = attributes
                        .ToDictionary(attribute => attribute.Link.Id, attribute => attribute);
                }

                var numerators = new List<ITechNumerator> { numerator };
                var tasks = new List<Task>(parentObjects.Count);

                // The slot is taken before Task.Run, so at most BatchSize parents are processed at
                // once, and waiting honours cancellation.
                var semaphore = new SemaphoreSlim(Globals.BatchSize, Globals.BatchSize);

                foreach (var parentObject in parentObjects)
                {
                    await semaphore.WaitAsync(cancellationToken);

                    tasks.Add(Task.Run(async () =>
                    {
                        List<ITechObjectsLink> links = linksByParentId.TryGetValue(
                            parentObject.Id, out var list)
                                ? list
                                : new List<ITechObjectsLink>();

                        if (links.Count == 0)
                        {
                            return;
                        }

                        // Maps link id to its integer position, or null when the value is not an
                        // IntegerValue. Links without the attribute are left out, and the map is
                        // empty when no attributes were loaded at all.
                        var orderDictionary = (attributesByLinkId.Any()
                            ? links
                                .Where(item => attributesByLinkId.ContainsKey(item.Id))
                                .ToDictionary(item => item.Id, item => (attributesByLinkId[item.Id].Value as IntegerValue)?.Value)
                            : new Dictionary<int, int?>());

                        // Sorting uses the request entry's Filter and the position map; the sorted
                        // links are then renumbered with this one numerator.
                        var sortedLinks = _Repository.BatchOperations.SortLinks(links, data.Filter, orderDictionary);
                        try
                        {
                            await _Repository.BatchOperations.RenumerateLinks(sortedLinks, numerators,
                                cancellationToken);
                        }
                        catch (Exception e)
                        {
                            // Errors are collected across all entries and parents without stopping
                            // the run; renumbering that succeeded for other parents is not undone
                            // here.
                            allErrors.Add(e.Message);
                        }
                    }, cancellationToken).ContinueWith(a => semaphore.Release()));
                }

                await Task.WhenAll(tasks);
            }

            // Any collected error turns the whole call into 422, with the messages joined by
            // newlines.
            if (allErrors.IsEmpty == false)
            {
                return Problem(string.Join(Environment.NewLine, allErrors), statusCode: 422);
            }

            return Ok();
        }

        [HttpPost("technologies/{id:int}/get-all-operations")]
        [Consumes("application/json")]
        [Produces("application/json")]
        [ProducesResponseType(200)]
        [ProducesResponseType(typeof(ProblemDetails), 404)]
        public async Task<ActionResult<IReadOnlyList<TechObjectDto>>> GetOperations(
            [FromHeader(Name = "tech-data-context")] TechDataContextDto context,
            [FromRoute] int id, CancellationToken cancellationToken
        )
        {
            var technology = await _Repository.Objects.GetById(id, cancellationToken);
            if (technology == null)
            {
                return Problem(Resources.NotFoundTechnologyById, statusCode: 404);
            }

            // Priorities break ties between children with the same position during the recursive
            // collection.
            var typesPriority = GetObjectsTypesPriorityToCollectOperation();
            var operations = await CollectChildrenOperations(technology, typesPriority, cancellationToken);
            var semaphore = new SemaphoreSlim(Globals.BatchSize, Globals.BatchSize);
            var tasks = new List<Task>();
            // Result keeps the collected order; each task only fills DisplayName on a DTO that is
            // already in the list.
            var result = new List<TechObjectDto>(operations.Count);
            foreach (var operation in operations)
            {
                var dto = operation.ToDto();
                result.Add(dto);
                await semaphore.WaitAsync(cancellationToken);
                tasks.Add(Task.Run(async () =>
                {
                    var displayName = await operation.ToStringAsync();
                    if (string.IsNullOrEmpty(displayName) == false)
                    {
                        dto.DisplayName = displayName;
                    }

                }).ContinueWith(_ => semaphore.Release()));
            }

            await Task.WhenAll(tasks);
            return Ok(result);
        }

        /// <summary>
        /// Returns the parent's operations depth first, expanding workshops and group operations in
        /// place and ordering children by position and then by type priority.
        /// </summary>
        private async Task<IReadOnlyList<ITechObject>> CollectChildrenOperations(
            ITechObject parent,
            Dictionary<int, int> typesPriority,
            CancellationToken cancellationToken)
        {
            List<ITechObject> result = new List<ITechObject>();

            // Only outgoing links of the technology-operation or technology-workshop link types
            // are considered, at every level of the recursion.
            var childLinks = await parent.Links.GetAllByDirection(TechObjectsTypesLinkDirection.TargetObject, cancellationToken);
            var allChildrenLinks = childLinks
                .Where(item => item.IsInstanceOfAny(new[]
                {
                    _COMMON_TECHNOLOGY_OPER_LINK_TYPE,
                    _COMMON_TECHNOLOGY_WORKSHOP_LINK_TYPE
                })).ToList();

            if (allChildrenLinks.Any() == false)
            {
                return result;
            }

            // Without the position attribute type there is no ordering and no recursion: only
            // directly linked operations are returned, in link order.
            var attrType = _Repository.Model.AttributesTypes.GetByName(_POSITION_CONTROL_LINK_ATTR);
            if (attrType == null)
            {
                return allChildrenLinks.Select(item => item.Object2).Where(item => item.IsInstanceOf(_COMMON_OPERATION_TYPE)).ToList();
            }

            var orderAttributes = await _Repository.BatchOperations.GetLinksAttributesValues(allChildrenLinks, attrType, cancellationToken);
            // The same flat result is used when none of the links carries a position value.
            if (orderAttributes.Any() == false)
            {
                return allChildrenLinks.Select(item => item.Object2).Where(item => item.IsInstanceOf(_COMMON_OPERATION_TYPE)).ToList();
            }
            
            var orderDictionary = orderAttributes
                .ToDictionary(item => item.Link.Id, item => (item.Value as IntegerValue)?.Value);

            // Positive positions sort ascending; missing, non-integer or zero-or-less positions go
            // last. Ties sort by priority (group operation 0, operation 1, workshop 2, other types
            // last), and OrderBy is stable. Example: positions 2, none, 1 give 1, 2, none; with
            // two links at position 3, an operation comes before a workshop.
            var sortedChildrenLinks = allChildrenLinks
                .OrderBy(link => orderDictionary.TryGetValue(link.Id, out var order) && order > 0 ? order : int.MaxValue)
                .ThenBy(link => typesPriority.TryGetValue(link.Object2.Type.Id, out var priority) ? priority : int.MaxValue)
                .ToList();

            var sortedChildren = sortedChildrenLinks.Select(link => link.Object2);
            foreach (var child in sortedChildren)
            {
                // Workshops and group operations are replaced by their own collected operations;
                // children of any other type are dropped.
                if (child.IsInstanceOf(_COMMON_WORKSHOP_TYPE) || child.IsInstanceOf(_COMMON_GROUP_OPERATION_TYPE))
                {
                    result.AddRange(await CollectChildrenOperations(child, typesPriority, cancellationToken));
                }
                else if (child.IsInstanceOf(_COMMON_OPERATION_TYPE))
                {
                    result.Add(child);
                }
            }

            return result.AsReadOnly();
        }

        /// <summary>
        /// Maps type id to priority for the base group operation, operation and workshop types and
        /// each of their direct subtypes; a type missing from the model adds no entries.
        /// </summary>
        private Dictionary<int, int> GetObjectsTypesPriorityToCollectOperation()
        {
            Dictionary<int, int> types = new Dictionary<int, int>();

            var objTypes = _Repository.Model.ObjectsTypes;
            var objectType = objTypes.GetByName(_COMMON_GROUP_OPERATION_TYPE); 
            if (objectType != null)
            {
                types.Add(objectType.Id, 0);
                foreach (var innerType in objTypes.Where(item => item.BaseId == objectType.Id))
                {
                    types.Add(innerType.Id, 0);
                }
            }

            objectType = objTypes.GetByName(_COMMON_OPERATION_TYPE);
            if (objectType != null)
            {
                types.Add(objectType.Id, 1);
                foreach (var innerType in objTypes.Where(item => item.BaseId == objectType.Id))
                {
                    types.Add(innerType.Id, 1);
                }
            }

            objectType = objTypes.GetByName(_COMMON_WORKSHOP_TYPE);
            if (objectType != null)
            {
                types.Add(objectType.Id, 2);
                foreach (var innerType in objTypes.Where(item => item.BaseId == objectType.Id))
                {
                    types.Add(innerType.Id, 2);
                }
            }

            return types;
        }

        /// <summary>
        /// Picks the outgoing prototype/variative links of a prototype. In dynamic mode they come
        /// from the dynamic link store, otherwise from the object's static links.
        /// </summary>
        private async Task<IReadOnlyList<ITechObjectsLink>> GetSinglesTechnologiesLinks(
            ITechObject technology, CancellationToken cancellationToken
        )
        {
            IReadOnlyList<ITechObjectsLink> links;
            if (_Repository.Context.DynamicModeSettings.RuleId > 0)
            {
                links = await _Repository.ObjectsDynamicLinks.GetDynamicLinks(
                    technology,
                    new[] { _PROTOTYPE_VARIATIVE_LINK_TYPE },
                    null,
                    TechObjectsTypesLinkDirection.TargetObject,
                    cancellationToken
                );
            }
            else
            {
                links = await technology.Links.Find(_PROTOTYPE_VARIATIVE_LINK_TYPE,
                    TechObjectsTypesLinkDirection.TargetObject, cancellationToken);
            }

            return links;
        }

        /// <summary>
        /// Maps objects to TechnologyDto in parallel, loading templated types and template links
        /// for the whole batch in two calls instead of one call per object.
        /// </summary>
        private async Task<List<TechnologyDto>> GetTechnologies(
            List<ITechObject> objects,
            CancellationToken cancellationToken)
        {
            ConcurrentBag<TechnologyDto> dtos = new ConcurrentBag<TechnologyDto>();
            // Empty input returns an empty list without any repository call.
            if (objects.Count == 0)
            {
                return dtos.ToList();
            }

            // The templated types are read by each object's position in objects, so this result
            // must be in the same order as the input list.
            var templatedTypes = await _Repository.TemplateManager.GetTechnologiesTemplatedTypes(objects, cancellationToken);
            // Template links are fetched once for all objects and filtered per object by matching
            // Object1.
            var linkToTemplates = await _Repository.ObjectsLinks.Find(objects, _TEMPLATE_LINK_TYPE, TechObjectsTypesLinkDirection.TargetObject, cancellationToken);

            List<Task> tasks = new List<Task>();
            var semaphore = new SemaphoreSlim(Globals.BatchSize, Globals.BatchSize);
            foreach (var technology in objects)
            {
                // Waiting before Task.Run keeps at most BatchSize mapping tasks running.
                await semaphore.WaitAsync();

                tasks.Add(Task.Run(async () =>
                    {
                        var dto = new TechnologyDto
                        {
                            Id = technology.Id,
                            DisplayName = technology.DisplayName,
                            Name = technology.Name,
                            TypeId = technology.Type.Id,
                            StateId = technology.State?.Id ?? 0,
                            AccessLevel = (int)technology.AccessLevel,
                            CheckoutId = technology.CheckoutId,
                            IsReadOnly = technology.IsReadOnly,
                            Version = technology.Version,
                            TemplatedType = templatedTypes[objects.IndexOf(technology)],
                            ConnectedTechnologies = linkToTemplates
                                .Where(item => item.Object1.Id == technology.Id
                                               && item.Object2.IsInstanceOf(_COMMON_TECHNOLOGY_TYPE))
                                .Select(item => item.Object2.Id)
                                .ToList()
                        };
                        // The DTO enters the bag before its display name is resolved; the name is
                        // filled in later and is set once WhenAll returns.
                        dtos.Add(dto);
                        var displayName = await technology.ToStringAsync();
                        if (string.IsNullOrEmpty(displayName) == false)
                        {
                            dto.DisplayName = displayName;
                        }
                    }, cancellationToken)
                    .ContinueWith(a => semaphore.Release()));
            }

            await Task.WhenAll(tasks);
            // ConcurrentBag does not keep input order; callers that pass one object read index 0,
            // and the get-all endpoint returns the bag's order.
            return dtos.ToList();
        }

        /// <summary>
        /// Copies the basic fields only; TemplatedType, ConnectedTechnologies, LinkId, dynamic
        /// status and the ToStringAsync display name are left for callers to set.
        /// </summary>
        private TechnologyDto ConvertDto(ITechObject from)
        {
            return new TechnologyDto
            {
                Id = from.Id,
                DisplayName = from.DisplayName,
                Name = from.Name,
                TypeId = from.Type.Id,
                StateId = from.State?.Id ?? 0,
                AccessLevel = (int)from.AccessLevel,
                CheckoutId = from.CheckoutId,
                Version = from.Version,
                IsReadOnly = from.IsReadOnly
            };
        }

        /// <summary>
        /// Sets DynamicStatus only when a dynamic rule is active and the link is a dynamic link;
        /// otherwise the DTO is left unchanged.
        /// </summary>
        private void AddDynamicStatus(ITechObjectsLink link, TechnologyDto dto)
        {
            if (_Repository.Context.DynamicModeSettings.RuleId > 0 && link is ITechObjectsDynamicLink dynamicLink)
            {
                dto.DynamicStatus = dynamicLink.DynamicModeStatus.ToDto();
            }
        }
    }
}
