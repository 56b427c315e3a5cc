/*
 * Exposes POST endpoints under /api that create, read, delete, reorder and edit links between
 * technology-data objects, with all storage and model lookups going through the injected
 * repository. Most handlers first resolve the link or objects by id and return a ProblemDetails
 * 404 or 422 before changing anything. Handlers that work inside a technology read the current
 * object id and type from the repository's Context and check them against the common technology
 * type. For templated technologies they send the change through TemplateManager instead of
 * changing the link directly. Some handlers refuse a change when an operation already has template
 * links to other operations and the model puts the "ttpOperLinkLock" marker on the pairing or
 * attribute, and creation and deletion end by renumbering the parent's children with a
 * caller-supplied filter.
 */
using Welletec.Vertical.Core;
using Welletec.Vertical.Loodsman;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Welletec.Vertical.Web.Server;

/// <summary>
/// The class-level Authorize attribute makes every action require an authenticated caller, and
/// every route is a POST, reads included, with ids in the route or the body.
/// </summary>
[Route("/api")]
[ApiController]
[Authorize]
internal class LinksController : ControllerBase
{
    /// <summary>
    /// The repository supplies everything the actions use: model metadata (object types, link
    /// types, type pairings, constants), object and link lookups, the current Context and the
    /// TemplateManager.
    /// </summary>
    private readonly ITechDataRepository _Repository;

    /// <summary>
    /// Fields marked TechConstant start as empty strings, and nothing in this class assigns them
    /// except the constructor's FillConstantFieldsValues call. This one names the common technology
    /// type that context objects and link parents are tested against.
    /// </summary>
    [TechConstant]
    private readonly string _COMMON_TECHNOLOGY_TYPE = string.Empty;
    /// <summary>
    /// Names the attribute type that ChangeOrder requires on a link's type pairing before it
    /// reorders anything, matched by IsPositionControlLinkAttribute.
    /// </summary>
    [TechConstant]
    private readonly string _POSITION_CONTROL_LINK_ATTR = string.Empty;
    /// <summary>
    /// Names the link type used to find template links from one operation to another. CreateLink,
    /// UpdateLinkAttribute and CheckLinkedOperationAndAttributeTypeForLockMarker skip their lock
    /// check when this is null or empty.
    /// </summary>
    [TechConstant]
    private readonly string _TEMPLATE_OPER_LINK_TYPE = string.Empty;
    /// <summary>
    /// Names the base operation type; parents or children that are instances of it are the ones
    /// subject to the lock-marker checks.
    /// </summary>
    [TechConstant]
    private readonly string _COMMON_OPERATION_TYPE = string.Empty;
    public LinksController(ITechDataRepository repository)
    {
        _Repository = repository;
        // Must run after _Repository is assigned, because it reads the constants from the
        // repository model; until it runs, the constant fields are empty.
        _Repository.Model.Constants.FillConstantFieldsValues(this);
    }

    /// <summary>
    /// Creates one link from ParentId to each id in ChildIds, either of type LinkTypeId or copied
    /// from PrototypeLinkId. Every lookup and check for every child completes before any link is
    /// created, so a missing or disallowed child aborts the request with nothing written. Failures
    /// during creation are handled per child, and the response is 200 with Links and/or Errors.
    /// </summary>
    [HttpPost("links/create")]
    [Consumes("application/json")]
    [Produces("application/json")]
    [ProducesResponseType(200)]
    [ProducesResponseType(typeof(ProblemDetails), 404)]
    [ProducesResponseType(typeof(ProblemDetails), 422)]
    public async Task<ActionResult<CreateObjectLinkResponseDto>> CreateLink([FromHeader(Name = "tech-data-context")] TechDataContextDto context,
        [FromBody] CreateObjectLinkRequestDto data,
        CancellationToken cancellationToken)
    {
        ITechObjectsLink? prototypeLink = null;
        ITechLinkType? linkType;
        // When a prototype is given, linkType comes from it, and that linkType is what creation
        // and the type-mismatch message use; the pairing lookup below still filters by
        // data.LinkTypeId. A missing prototype gives 404, an unknown link type id gives 422.
        if (data.PrototypeLinkId is not null)
        {
            prototypeLink = await _Repository.ObjectsLinks.GetById(data.PrototypeLinkId.Value, cancellationToken);
            if (prototypeLink is null)
            {
                return Problem(Resources.NotFoundLinkById, statusCode: StatusCodes.Status404NotFound);
            }
            linkType = prototypeLink.ObjectsTypesLink.LinkType;
        }
        else
        {
            linkType = _Repository.Model.LinksTypes.GetById(data.LinkTypeId);
            if (linkType is null)
            {
                return Problem(Resources.NotFoundLinkTypeById, statusCode: StatusCodes.Status422UnprocessableEntity);
            }
        }

        ITechObject? technology = null;
        // The context object is loaded only when the context type derives from the common
        // technology type. It must then exist and be an instance of that type, and a non-null
        // technology later routes creation through TemplateManager.
        if (IsObjectTypeTechnology())
        {
            technology = await _Repository.Objects.GetById(_Repository.Context.ObjectId, cancellationToken);
            if (technology is null)
            {
                return Problem(Resources.NotFoundTechnologyById, statusCode: StatusCodes.Status404NotFound);
            }
            if (!technology.IsInstanceOf(_COMMON_TECHNOLOGY_TYPE))
            {
                return Problem(Resources.ThisObjectIsNotTechnology, statusCode: StatusCodes.Status422UnprocessableEntity);
            }
        }
       
        var parentObject = await _Repository.Objects.GetById(data.ParentId, cancellationToken);
        if (parentObject is null)
        {
            return Problem(Resources.NotFoundParentObjectById, statusCode: StatusCodes.Status404NotFound);
        }
        // Selects the downward pairings for this link type whose first side has exactly the
        // parent's type id (an id match, not inheritance); an empty set means the parent's type
        // cannot hold this link. The query is deferred, so it is re-evaluated by each Any and
        // Select below.
        var typesLink = _Repository.Model.ObjectsTypesLinks.Where(item => item.LinkType.Id == data.LinkTypeId && item.Direction == TechObjectsTypesLinkDirection.Down && item.ObjectType1.Id == parentObject.Type.Id);
        if (!typesLink.Any())
        {
            return Problem(Resources.NotFoundLinkTypeById, statusCode: StatusCodes.Status404NotFound);
        }
        var childObjects = new List<ITechObject>();
        var haveAssignedOperations = false;
        // haveAssignedOperations becomes true when the parent is an operation that has at least
        // one downward template link to another operation; only then is the per-child lock check
        // applied.
        if (parentObject.IsInstanceOf(_COMMON_OPERATION_TYPE) && !string.IsNullOrEmpty(_TEMPLATE_OPER_LINK_TYPE))
        {
            var operLinks = await _Repository.ObjectsStaticLinks.Find(parentObject, _TEMPLATE_OPER_LINK_TYPE, string.Empty, TechObjectsTypesLinkDirection.Down, cancellationToken);
            haveAssignedOperations = operLinks.Any(link => link.Object1.Id == parentObject.Id && link.Object2.IsInstanceOf(_COMMON_OPERATION_TYPE));
        }
        // Children are loaded one at a time in request order, and the first missing id or locked
        // pairing returns at once. A duplicate id is loaded and added again, so it gets a second
        // creation attempt.
        foreach (var childId in data.ChildIds)
        {
            var obj = await _Repository.Objects.GetById(childId, cancellationToken);
            if (obj is null)
            {
                return Problem(Resources.NotFoundChildObjectById, statusCode: StatusCodes.Status404NotFound);
            }
            // A child is refused only if some pairing for its exact type carries the
            // "ttpOperLinkLock" marker while the parent has assigned operations.
            if (haveAssignedOperations && typesLink.Any(item => item.ObjectType2.Id == obj.Type.Id && item.Markers.Any(marker => marker.Type.Name == "ttpOperLinkLock")))
            {
                return Problem(Resources.AddLinkRestrictedByModelSettings, statusCode: StatusCodes.Status422UnprocessableEntity);
            }
            childObjects.Add(obj);
        }

        // Collects the types of children that match no ObjectType2 of the allowed pairings. For
        // example, two bad children of types Bolt and Nut give "Bolt], [Nut" as the third argument
        // of the ObjectNoLinkToType format.
        var invalidChild = childObjects
            .Where(child => !typesLink.Select(item => item.ObjectType2.Id).Contains(child.Type.Id))
            .Select(child => child.Type);
        if (invalidChild.Any())
        {
            return Problem(string.Format(Resources.ObjectNoLinkToType, parentObject.Type.Name, linkType.Name, string.Join("], [", invalidChild.Select(item => item.Name))), statusCode: StatusCodes.Status422UnprocessableEntity);
        }

        var links = new List<TechObjectsLinkDto>();
        var errors = new List<CreateObjectLinkErrorDto>();
        foreach (var childObject in childObjects)
        {
            // Only the client exception caught below is handled per child, so one refused link
            // does not stop the rest. Any other exception ends the request, and links already
            // created for earlier children stay.
            try
            {
                ITechObjectsLink? link;
                // With a technology context, TemplateManager creates the link and receives the
                // prototype even when it is null. Otherwise a prototype is copied onto the new
                // parent and child, or a plain link of linkType is created on the parent.
                if (technology is not null)
                {
                    link = (await _Repository.TemplateManager.CreateLink(technology, parentObject, childObject, linkType, prototypeLink, cancellationToken)).Link;
                }
                else
                {
                    link = prototypeLink is not null
                        ? await _Repository.ObjectsLinks.CreateCopy(prototypeLink, parentObject, childObject, cancellationToken)
                        : await parentObject.Links.Create(childObject, linkType, cancellationToken);
                }
                // When creation returns null the child is skipped silently, adding neither a link
                // nor an error entry.
                if (link is not null)
                {
                    await link.SetOrder(null, cancellationToken);
                    links.Add(link.ToDto());
                }
            }
            catch (LoodsmanClientException ex)
            {
                // Each error entry keeps the child id, the exception's status code and its
                // Response text, so the caller can match failures to ChildIds.
                var message = ex.Response;
                errors.Add(new CreateObjectLinkErrorDto { ChildId = childObject.Id, StatusCode = ex.StatusCode, Message = message });
            }

        }
        // Runs once after all attempts, even when every child failed, renumbering the parent's
        // children with the request's Filter.
        await parentObject.RenumerateChildren(data.Filter, cancellationToken);
        var result = new CreateObjectLinkResponseDto();
        // Empty lists are not assigned, so the response only fills Links or Errors when they have
        // entries.
        if (links.Count > 0)
        {
            result.Links = links;
        }
        if (errors.Count > 0)
        {
            result.Errors = errors;
        }
        return Ok(result);
    }

    /// <summary>
    /// The id arrives as the raw JSON body (a bare number), not in the route; a missing link gives
    /// 404 with an empty detail.
    /// </summary>
    [HttpPost("links/get-by-id")]
    [Consumes("application/json")]
    [Produces("application/json")]
    [ProducesResponseType(200)]
    [ProducesResponseType(typeof(ProblemDetails), 404)]
    public async Task<ActionResult<TechObjectsLinkDto>> GetLink([FromBody] int id, CancellationToken cancellationToken)
    {
        var link = await _Repository.ObjectsLinks.GetById(id, cancellationToken);
        if (link is null)
        {
            return Problem(string.Empty, statusCode: StatusCodes.Status404NotFound);
        }
        return Ok(link.ToDto());
    }

    /// <summary>
    /// The link is loaded before deletion because its Object1, the parent, is needed afterwards to
    /// renumber the remaining children with the body's filter string; success returns 204.
    /// </summary>
    [HttpPost("links/{id:int}/delete")]
    [Consumes("application/json")]
    [Produces("application/json")]
    [ProducesResponseType(204)]
    [ProducesResponseType(typeof(ProblemDetails), 404)]
    public async Task<ActionResult> DeleteLink([FromRoute] int id, [FromBody] string filter, CancellationToken cancellationToken)
    {
        var objLink = await _Repository.ObjectsLinks.GetById(id, cancellationToken);
        if (objLink is null)
        {
            return Problem(string.Empty, statusCode: StatusCodes.Status404NotFound);
        }
        await _Repository.ObjectsLinks.DeleteById(id, cancellationToken);
        await objLink.Object1.RenumerateChildren(filter, cancellationToken);
        return NoContent();
    }

    /// <summary>
    /// A null or empty list of names returns every attribute of the link. Otherwise the result is
    /// whatever GetByNames returns, and this method does no per-name check.
    /// </summary>
    [HttpPost("links/{id:int}/attributes/get-by-names")]
    [Consumes("application/json")]
    [Produces("application/json")]
    [ProducesResponseType(200)]
    [ProducesResponseType(typeof(ProblemDetails), 404)]
    public async Task<ActionResult<IReadOnlyList<TechObjectsLinkAttributeDto>>> GetLinkAttributes([FromRoute] int id,
        [FromBody] List<string> attributesNames, CancellationToken cancellationToken)
    {
        var objLink = await _Repository.ObjectsLinks.GetById(id, cancellationToken);
        if (objLink is null)
        {
            return Problem(string.Empty, statusCode: StatusCodes.Status404NotFound);
        }
        IReadOnlyList<ITechObjectsLinkAttribute> attributes;
        if (attributesNames == null || attributesNames.Count == 0)
        {
            attributes = await objLink.Attributes.GetAll(cancellationToken);
        }
        else
        {
            attributes = await objLink.Attributes.GetByNames(attributesNames, cancellationToken);
        }

        return Ok(attributes.Select(item => item.ToDto()));
    }

    /// <summary>
    /// Sets or clears one link attribute, and in a Single templated technology applies the same
    /// value to matching links elsewhere. The checks run in order: link, attribute, read-only, lock
    /// marker, technology context, then propagation. The JSON value is parsed only after all of
    /// them.
    /// </summary>
    [HttpPost("links/{id:int}/attributes/update-by-name")]
    [Consumes("application/json")]
    [Produces("application/json")]
    [ProducesResponseType(200)]
    [ProducesResponseType(typeof(ProblemDetails), 404)]
    [ProducesResponseType(typeof(ProblemDetails), 422)]
    public async Task<ActionResult> UpdateLinkAttribute([FromHeader(Name = "tech-data-context")] TechDataContextDto context,
        [FromRoute] int id,
        [FromBody] UpdateLinkAttributeRequestDto attributeDescription, CancellationToken cancellationToken)
    {
        ITechObjectsLink? objLink = await _Repository.ObjectsLinks.GetById(id, cancellationToken);
        if (objLink is null)
        {
            return Problem(string.Empty, statusCode: StatusCodes.Status404NotFound);
        }

        var attr = await objLink.Attributes.GetByName(attributeDescription.Name, cancellationToken);
        if (attr is null)
        {
            return Problem(Resources.LinkAttributeNotFound, statusCode: StatusCodes.Status404NotFound);
        }
        if (attr.IsReadOnly)
        {
            return Problem(string.Format(Resources.CantChangeAttributeLinkType, attr.ObjectsTypesLinkAttribute.AttributeType.Name), statusCode: StatusCodes.Status422UnprocessableEntity);
        }

        // The lock applies when the link's child (Object2) is an operation with a downward
        // template link to another operation and the attribute's pairing carries the marker.
        if (objLink.Object2.IsInstanceOf(_COMMON_OPERATION_TYPE) && !string.IsNullOrEmpty(_TEMPLATE_OPER_LINK_TYPE))
        {
            var links = (await _Repository.ObjectsStaticLinks.Find(objLink.Object2, _TEMPLATE_OPER_LINK_TYPE, string.Empty, TechObjectsTypesLinkDirection.Down, cancellationToken))
                .Where(usesLink => usesLink.Object1.Id == objLink.Object2.Id && usesLink.Object2.IsInstanceOf(_COMMON_OPERATION_TYPE))
                .Select(usesLink => usesLink.Object2.Id).ToList();
            if (links.Any() && attr.ObjectsTypesLinkAttribute.Markers.Contains("ttpOperLinkLock"))
            {
                return Problem(Resources.LinkAttributeChangeRestrictedByModelSettings, statusCode: StatusCodes.Status422UnprocessableEntity);
            }
        }
        var attrName = attr.ObjectsTypesLinkAttribute.AttributeType.Name;
        // Finds the pairing by reference equality on parent type, child type and link type. It is
        // used only to read the attribute's variant CanChange option below, and when it is null
        // that branch is skipped.
        var objectsTypesLink = _Repository.Model.ObjectsTypesLinks.FirstOrDefault(item =>
            item.ObjectType1 == objLink.Object1.Type && item.ObjectType2 == objLink.Object2.Type && item.LinkType == objLink.ObjectsTypesLink.LinkType);

        ITechObject? technology = null;
        // Cast is the default and means no propagation; only a technology context can replace it.
        var techTemplatedType = TechTemplatedType.Cast;
        if (IsObjectTypeTechnology())
        {
            technology = await _Repository.Objects.GetById(_Repository.Context.ObjectId, cancellationToken);
            if (technology is null)
            {
                return Problem(string.Empty, statusCode: StatusCodes.Status404NotFound);
            }
            if (!technology.IsInstanceOf(_COMMON_TECHNOLOGY_TYPE))
            {
                return Problem(Resources.ThisObjectIsNotTechnology, statusCode: StatusCodes.Status422UnprocessableEntity);
            }
            techTemplatedType = await _Repository.TemplateManager.GetTechnologyTemplatedType(technology, cancellationToken);

        }
        var changingLinks = new List<ITechObjectsLink>();
        var singleTechnologysAttrs = new List<ITechObjectsLinkAttribute>();
        // Propagation runs only for Single templated technologies. If the link's parent is itself
        // a technology, the context's variative technologies are searched; otherwise the template
        // manager's changed objects are.
        if (techTemplatedType == TechTemplatedType.Single && technology is not null)
        {
            var changingTechnologies = objLink?.Object1.IsInstanceOf(_COMMON_TECHNOLOGY_TYPE) ?? false
                ? await _Repository.TemplateManager.GetVariativeTechnologies(technology, cancellationToken)
                : await _Repository.TemplateManager.GetChangedObjects(technology, cancellationToken);
            foreach (var changingTechnology in changingTechnologies)
            {
                if (changingTechnology is not null)
                {
                    // In each candidate, downward links of the same link type name are searched
                    // for one whose child is this link's child. A match is taken only when exactly
                    // one exists, so a candidate holding zero or two such links contributes
                    // nothing.
                    var sourceLinks = await changingTechnology.Links.Find(objLink.ObjectsTypesLink.LinkType.Name, TechObjectsTypesLinkDirection.Down, cancellationToken);
                    var matchingLinks = sourceLinks.Where(item => item.Object2.Id == objLink.Object2.Id);
                    if (matchingLinks.Count() == 1)
                    {
                        changingLinks.AddRange(matchingLinks);
                    }
                    // When the attribute's variant option says it cannot change, links to the
                    // changed objects of this link's child are also collected, again one unique
                    // match each. A pairing without this attribute counts as changeable through
                    // the ?? true.
                    if (objectsTypesLink is not null && !(objectsTypesLink.Attributes.GetByName(attrName)?.VariativeTechnologyOptions.Variant.CanChange ?? true))
                    {
                        var changingObjects = await _Repository.TemplateManager.GetChangedObjects(objLink.Object2, cancellationToken);
                        foreach (var changingObject in changingObjects)
                        {
                            matchingLinks = sourceLinks.Where(item => item.Object2.Id == changingObject.Id);
                            if (matchingLinks.Count() == 1)
                            {
                                changingLinks.AddRange(matchingLinks);
                            }
                        }
                    }
                }
            }
            // If any collected link has a read-only parent, the update is refused before anything
            // is written. No status code is passed, so ASP.NET Core's default of 500 applies.
            if (changingLinks.Exists(item => item.Object1.IsReadOnly))
            {
                return Problem(Resources.SingleTechnologyHasChangedReadOnlyObjects);
            }
            // Collected links that have no attribute of this name are skipped.
            foreach (var link in changingLinks)
            {
                var attribute = await link.Attributes.GetByName(attrName, cancellationToken);
                if (attribute is not null)
                {
                    singleTechnologysAttrs.Add(attribute);
                }
            }
        }
        var valueType = attr.ObjectsTypesLinkAttribute.AttributeType.ValueType;
        ComplexValues.ComplexValue newComplexValue;
        try
        {
            // The JSON value is parsed according to the attribute type's value type, and any
            // exception from parsing becomes a 422.
            newComplexValue = ComplexValues.ComplexValueFactory.CreateFromJson(valueType, attributeDescription.Value);
        }
        catch
        {
            return Problem(Welletec.Resources.DataFormatNotSupported, statusCode: StatusCodes.Status422UnprocessableEntity);
        }
        // An empty parsed value clears instead of setting: the original attribute first, then each
        // propagated one, and the handler returns 204.
        if (newComplexValue.IsEmpty)
        {
            await attr.ClearValue(cancellationToken);
            foreach (var attribute in singleTechnologysAttrs)
            {
                await attribute.ClearValue(cancellationToken);
            }
            return NoContent();
        }
        // The original attribute is set first, then each propagated attribute in collection order,
        // all with the same parsed value.
        await attr.SetValue(newComplexValue, cancellationToken);
        foreach (var attribute in singleTechnologysAttrs)
        {
            await attribute.SetValue(newComplexValue, cancellationToken);
        }
        return NoContent();
    }

    /// <summary>
    /// Fills bound link attributes (binding type not None) from external data at data.Location and
    /// returns one result per attribute. The context object must exist here even though it narrows
    /// the attribute set only when its type derives from the common technology type.
    /// </summary>
    [HttpPost("links/{id:int}/attributes/fill-external-data")]
    [Consumes("application/json")]
    [Produces("application/json")]
    [ProducesResponseType(200)]
    [ProducesResponseType(typeof(ProblemDetails), 404)]
    [ProducesResponseType(typeof(ProblemDetails), 422)]
    public async Task<ActionResult<List<FillExternalObjectLinkAttributesResponseDto>>> FillLinkAttributesExternalData([FromHeader(Name = "tech-data-context")] TechDataContextDto context,
        [FromRoute] int id,
        [FromBody] FillExternalAttributesRequestDto data, CancellationToken cancellationToken)
    {
        var technology = await _Repository.Objects.GetById(_Repository.Context.ObjectId, cancellationToken);
        if (technology is null)
        {
            return Problem(string.Empty, statusCode: StatusCodes.Status404NotFound);
        }

        var link = await _Repository.ObjectsLinks.GetById(id, cancellationToken);
        if (link is null)
        {
            return Problem(Resources.NotFoundLinkById, statusCode: StatusCodes.Status404NotFound);
        }
        // With Names given, only attribute types that are both named and bound are kept, and names
        // the pairing lacks are simply dropped; an empty Names list keeps every bound attribute
        // type.
        List<ITechObjectsTypesLinkAttribute> attributesTypes = data.Names.Any()
            ? link.ObjectsTypesLink.Attributes.Where(item => data.Names.Contains(item.AttributeType.Name)
            && item.Binding.Type != TechAttributeTypeBindingType.None).ToList()
            : link.ObjectsTypesLink.Attributes.Where(item => item.Binding.Type != TechAttributeTypeBindingType.None).ToList();

        var commonOperObjectType = _Repository.Model.ObjectsTypes.GetByName(_COMMON_OPERATION_TYPE);
        // If the child derives from the operation type and has downward template links to
        // operations, attributes carrying the lock marker are removed rather than rejected.
        if (commonOperObjectType is not null && link.Object2.Type.IsDerivedFrom(commonOperObjectType) && attributesTypes.Any())
        {
            var links = await link.Object2.Links.Find(_TEMPLATE_OPER_LINK_TYPE, TechObjectsTypesLinkDirection.Down, _COMMON_OPERATION_TYPE, cancellationToken);
            if (links.Any())
            {
                attributesTypes = attributesTypes.Where(item => item.Markers.All(mark => mark.Type.Name != "ttpOperLinkLock")).ToList();
            }

        }
        var commonTechObjectType = _Repository.Model.ObjectsTypes.GetByName(_COMMON_TECHNOLOGY_TYPE);
        if (commonTechObjectType is not null && technology.Type.IsDerivedFrom(commonTechObjectType) && attributesTypes.Any())
        {
            var techTemplatedType = await _Repository.TemplateManager.GetTechnologyTemplatedType(technology, cancellationToken);
            // For Variative technologies, only variant-changeable attributes are kept, and a link
            // whose templated state is None is rejected with 422 even if attributes remain.
            if (techTemplatedType == TechTemplatedType.Variative)
            {
                attributesTypes = attributesTypes.Where(item => item.VariativeTechnologyOptions.Variant.CanChange).ToList();
                var objTemplatedState = await _Repository.TemplateManager.GetObjectTemplatedState(link, cancellationToken);
                if (objTemplatedState == TechObjectTemplatedStates.None)
                {
                    return Problem(Resources.CantChangeAttributesOriginalObject, statusCode: StatusCodes.Status422UnprocessableEntity);
                }
            }
        }

        // An empty set after filtering gives 404, whether no attribute was bound, all were locked
        // or none were changeable.
        if (!attributesTypes.Any())
        {
            return Problem(Resources.ObjectDoesNotContainsExternalAttributes, statusCode: StatusCodes.Status404NotFound);
        }

        // Only the attribute type names are passed on, and each result is mapped through
        // ConvertDto.
        var res = await link.Attributes.FillExternalData(attributesTypes.Select(item => item.AttributeType.Name).ToList(), data.Location, cancellationToken);
        return Ok(res.Select(ConvertDto)); ;
    }

    /// <summary>
    /// Moves a link relative to targetLinkId (nullable, from the body) and returns the (link id,
    /// order) pairs reported by the reorder call. The link's pairing must define the
    /// position-control attribute, and its parent must exist, be editable and not be locked by
    /// assigned operations.
    /// </summary>
    [HttpPost("links/{id:int}/change-order")]
    [Consumes("application/json")]
    [Produces("application/json")]
    [ProducesResponseType(200)]
    [ProducesResponseType(typeof(ProblemDetails), 403)]
    [ProducesResponseType(typeof(ProblemDetails), 404)]
    [ProducesResponseType(typeof(ProblemDetails), 422)]
    public async Task<ActionResult<IReadOnlyList<ChangeOrderResponseDto>>> ChangeOrder([FromHeader(Name = "tech-data-context")] TechDataContextDto context,
    [FromRoute] int id, [FromBody] int? targetLinkId, CancellationToken cancellationToken)
    {
        // This is checked before any lookup; a null target never equals an int id, so it passes.
        if (id == targetLinkId)
        {
            return Problem(Resources.CantAssignThisOrder, statusCode: StatusCodes.Status422UnprocessableEntity);
        }
        var link = await _Repository.ObjectsLinks.GetById(id, cancellationToken);
        if (link is null)
        {
            return Problem(Resources.NotFoundLinkById, statusCode: StatusCodes.Status404NotFound);
        }
        // The position-control attribute type is also the attribute whose lock marker is checked
        // below.
        var attributeType = link.ObjectsTypesLink.Attributes.FirstOrDefault(IsPositionControlLinkAttribute);
        if (attributeType is null)
        {
            return Problem(Resources.LinkTypePropertyNotDefinedBetweenObjectTypes, statusCode: StatusCodes.Status422UnprocessableEntity);
        }
        // The parent is fetched by id, so a parent missing from the repository gives 404, and the
        // read-only check uses the object this lookup returns.
        var objOwner = await _Repository.Objects.GetById(link.Object1.Id, cancellationToken);
        if (objOwner is null)
        {
            return Problem(Resources.NotFoundParentObjectById, statusCode: StatusCodes.Status404NotFound);
        }
        if (objOwner.IsReadOnly)
        {
            return Problem(Resources.ObjectCannotEdit, statusCode: StatusCodes.Status403Forbidden);
        }

        if (await CheckLinkedOperationAndAttributeTypeForLockMarker(objOwner, attributeType, cancellationToken))
        {
            return Problem(Resources.MoveObjectInLinkedOperationRestrictedByModelSettings, statusCode: StatusCodes.Status403Forbidden);
        }
        // Unlike CreateLink, a missing or non-technology context object is not an error here; it
        // keeps Cast mode, where the link reorders itself, while other modes go through
        // TemplateManager. Any exception inside this block, lookups included, becomes a 422
        // carrying its message.
        try
        {
            var technology = await _Repository.Objects.GetById(_Repository.Context.ObjectId, cancellationToken);
            var techTemplatedType = TechTemplatedType.Cast;
            if (technology is not null && technology.IsInstanceOf(_COMMON_TECHNOLOGY_TYPE))
            {
                techTemplatedType = await _Repository.TemplateManager.GetTechnologyTemplatedType(technology, cancellationToken);
            }
            var changedLinksOrder = techTemplatedType == TechTemplatedType.Cast
                ? await link.ChangeOrder(targetLinkId, cancellationToken)
                : await _Repository.TemplateManager.ChangeLinkOrder(link, targetLinkId, techTemplatedType, cancellationToken);
            return changedLinksOrder.Select(tuple => new ChangeOrderResponseDto { LinkId = tuple.Item1.Id, Order = tuple.Item2 }).ToList();
        }
        catch (Exception ex)
        {
            return Problem(ex.Message, statusCode: StatusCodes.Status422UnprocessableEntity);
        }
    }

    /// <summary>
    /// Sets the link's minimum and maximum quantity from the request. Any exception from
    /// ChangeQuantity becomes a 422 with its message, and success returns an empty 200.
    /// </summary>
    [HttpPost("links/{id:int}/change-quantity")]
    [Consumes("application/json")]
    [Produces("application/json")]
    [ProducesResponseType(200)]
    [ProducesResponseType(typeof(ProblemDetails), 404)]
    [ProducesResponseType(typeof(ProblemDetails), 422)]
    public async Task<ActionResult> ChangeProperties([FromRoute] int id, [FromBody] ChangeLinkPropertyRequestDto request, CancellationToken cancellationToken)
    {
        var link = await _Repository.ObjectsLinks.GetById(id, cancellationToken);
        if (link is null)
        {
            return Problem(Resources.NotFoundLinkById, statusCode: StatusCodes.Status404NotFound);
        }
        try
        {
            await link.ChangeQuantity(request.MinQuantity, request.MaxQuantity, cancellationToken);
        }
        catch (Exception ex)
        {
            return Problem(ex.Message, statusCode: StatusCodes.Status422UnprocessableEntity);
        }
        return Ok();
    }

    /// <summary>
    /// Returns true only when parentObj is an operation with at least one downward template link to
    /// another operation and the attribute type carries the lock marker. Only whether any such link
    /// exists matters, not which ids were collected.
    /// </summary>
    private async Task<bool> CheckLinkedOperationAndAttributeTypeForLockMarker(ITechObject parentObj, ITechObjectsTypesLinkAttribute attributeType, CancellationToken cancellationToken)
    {
        if (parentObj.IsInstanceOf(_COMMON_OPERATION_TYPE) && !string.IsNullOrEmpty(_TEMPLATE_OPER_LINK_TYPE))
        {
            var links = (await _Repository.ObjectsStaticLinks.Find(parentObj, _TEMPLATE_OPER_LINK_TYPE, string.Empty, TechObjectsTypesLinkDirection.Down, cancellationToken))
                .Where(usesLink => usesLink.Object1.Id == parentObj.Id && usesLink.Object2.IsInstanceOf(_COMMON_OPERATION_TYPE))
                .Select(usesLink => usesLink.Object2.Id).ToList();
            if (links.Any() && attributeType.Markers.Any(t => t.Type.Name == "ttpOperLinkLock"))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Tests the context's TypeId rather than loading the object. It is false when the type id or
    /// the common technology type is not in the model, and subtypes of the technology type also
    /// qualify.
    /// </summary>
    private bool IsObjectTypeTechnology()
    {
        var currentObjectType = _Repository.Model.ObjectsTypes.GetById(_Repository.Context.TypeId);
        if (currentObjectType is null)
        {
            return false;
        }
        var commonTechObjectType = _Repository.Model.ObjectsTypes.GetByName(_COMMON_TECHNOLOGY_TYPE);
        return commonTechObjectType is not null && currentObjectType.IsDerivedFrom(commonTechObjectType);
    }

    /// <summary>
    /// Converts the attribute to its DTO and copies the error message and the filled flag as they
    /// are.
    /// </summary>
    private FillExternalObjectLinkAttributesResponseDto ConvertDto(TechObjectLinkAttributeFillExternalDataResultDto from)
    {
        return new FillExternalObjectLinkAttributesResponseDto { Attribute = from.Attribute.ToDto(), ErrorMessage = from.ErrorMessage, WasFilled = from.WasFilled };
    }
    /// <summary>
    /// Exact, case-sensitive comparison of the attribute type name with the configured constant.
    /// </summary>
    private bool IsPositionControlLinkAttribute(ITechObjectsTypesLinkAttribute item) => item.AttributeType.Name == _POSITION_CONTROL_LINK_ATTR;
}
