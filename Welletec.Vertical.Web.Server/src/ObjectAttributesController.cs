/*
 * Serves HTTP POST endpoints under an object's route to read its attributes, change one attribute
 * by name, and fill attributes that have a binding from an external location. Each endpoint first
 * loads the object through the injected repository and answers 404 with ProblemDetails when it is
 * missing. An update passes through checks on the key attribute, on read-only attributes, on
 * template-linked operations and on single-technology propagation before the parsed value is set
 * or cleared. Several checks use the repository's current context object and type, and type names
 * held in fields that the constructor fills.
 */
using Welletec.Common.Web.Swagger;
using Welletec.ComplexValues;
using Welletec.Vertical.Core;
using Welletec.Vertical.Loodsman;
using Welletec.Vertical.Polynom;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Welletec.Vertical.Web.Server;

/// <summary>
/// Set of methods to work with object attributes.
/// </summary>
[Route("/api/objects/{id:int}/attributes")]
[ApiController]
[Authorize]
[SwaggerTag("Object attributes")]
public class ObjectAttributesController : ControllerBase
{
    /// <summary>
    /// Shared by all actions; its Context supplies the object id and type id of the technology the
    /// request works within, which can differ from the route id.
    /// </summary>
    private readonly ITechDataRepository _Repository;

    /// <summary>
    /// Type names read through the TechConstant attribute; they start as empty strings until the
    /// constructor's fill call runs, and UpdateByName skips the template check when the link type
    /// name is still empty.
    /// </summary>
    [TechConstant]
    private readonly string _COMMON_TECHNOLOGY_TYPE = string.Empty;
    [TechConstant]
    private readonly string _TEMPLATE_OPER_LINK_TYPE = string.Empty;
    [TechConstant]
    private readonly string _COMMON_OPERATION_TYPE = string.Empty;

    /// <summary>
    /// Object attributes controller constructor.
    /// </summary>
    /// <param name="repository">Repository instance with DI.</param>
    public ObjectAttributesController(ITechDataRepository repository)
    {
        _Repository = repository;
        // Runs before any action, because every type check below compares against these fields.
        _Repository.Model.Constants.FillConstantFieldsValues(this);
    }

    /// <summary>
    /// Gets all object attributes.
    /// </summary>
    /// <param name="id">Object identifier.</param>
    /// <param name="cancellationToken">Cancellation token.</param>
    [HttpPost("get-all")]
    [Consumes("application/json")]
    [Produces("application/json")]
    [ProducesResponseType(200)]
    [ProducesResponseType(typeof(ProblemDetails), 404)]
    public async Task<ActionResult<IReadOnlyList<TechObjectAttributeDto>>> GetAll([FromRoute] int id, CancellationToken cancellationToken)
    {
        // A missing object yields 404 with an empty detail; otherwise every attribute is mapped to
        // a DTO in the order the store returns them.
        var obj = await _Repository.Objects.GetById(id, cancellationToken);
        if (obj == null)
            return Problem(string.Empty, statusCode: 404);

        var attributes = await obj.Attributes.GetAll(cancellationToken);

        return Ok(attributes.Select(item => item.ToDto()).ToList());
    }

    /// <summary>
    /// Gets object attributes by names.
    /// </summary>
    /// <param name="id">Object identifier.</param>
    /// <param name="attributesNames">Objects attributes names.</param>
    /// <param name="cancellationToken">Cancellation token.</param>
    [HttpPost("get-by-names")]
    [Consumes("application/json")]
    [Produces("application/json")]
    [ProducesResponseType(200)]
    [ProducesResponseType(typeof(ProblemDetails), 404)]
    public async Task<ActionResult<IReadOnlyList<TechObjectAttributeDto>>> GetByNames([FromRoute] int id, [FromBody] List<string> attributesNames, CancellationToken cancellationToken)
    {
        var obj = await _Repository.Objects.GetById(id, cancellationToken);
        if (obj == null)
            return Problem(string.Empty, statusCode: 404);

        // How unknown names or an empty list are treated is left to Attributes.GetByNames; the
        // endpoint only maps what comes back.
        var attributes = await obj.Attributes.GetByNames(attributesNames, cancellationToken);

        return Ok(attributes.Select(item => item.ToDto()).ToList());
    }

    /// <summary>
    /// Update object attribute value by name.
    /// </summary>
    /// <param name="context">Tech data context.</param>
    /// <param name="id">Object identifier.</param>
    /// <param name="attributeDescription">Attribute description.</param>
    /// <param name="cancellationToken">Cancellation token.</param>
    [HttpPost("update-by-name")]
    [Consumes("application/json")]
    [Produces("application/json")]
    [ProducesResponseType(200)]
    [ProducesResponseType(typeof(ProblemDetails), 404)]
    [ProducesResponseType(typeof(ProblemDetails), 422)]
    public async Task<ActionResult> UpdateByName([FromHeader(Name = "tech-data-context")] TechDataContextDto context, [FromRoute] int id, [FromBody] UpdateObjectAttributeRequestDto attributeDescription, CancellationToken cancellationToken)
    {
        var obj = await _Repository.Objects.GetById(id, cancellationToken);
        if (obj == null)
            return Problem(string.Empty, statusCode: 404);

        // A request naming the type's key attribute renames the object rather than writing an
        // attribute value, and it returns before any of the checks below.
        if (obj.Type.KeyAttributeName == attributeDescription.Name)
        {
            // A rename is refused when the type is bound (not Independent), the association is
            // Static and the object already has an external id; Problem without a status code uses
            // the default status.
            if (obj.Type.Binding.Type != TechObjectTypeBindingType.Independent &&
                obj.Type.Binding.AssociationType == TechObjectTypeBindingAssociationType.Static &&
                !string.IsNullOrEmpty(obj.ExternalId))
            {
                return Problem(Resources.CantChangeObjectKeyAttribute);
            }

            // The key value must parse as a string and be non-empty, because it becomes the
            // object's name.
            var keyValue = StringValue.FromJson(attributeDescription.Value);
            if (keyValue.IsEmpty)
                return Problem(Resources.NoKeyAttributeValue);

            await obj.ChangeName(keyValue.Value!, cancellationToken);
            return NoContent();
        }

        var attr = await obj.Attributes.GetByName(attributeDescription.Name, cancellationToken);
        if (attr == null)
            return Problem(Resources.ObjectAttributeNotFound, statusCode: 404);

        if (attr.IsReadOnly)
            return Problem(string.Format(Resources.CantChangeAttributeType, attr.ObjectTypeAttribute.AttributeType.Name), statusCode: 422);

        // For instances of the operation type, the code looks for template-operation links where
        // this object is Object1 and Object2 is also an operation; if one exists and the attribute
        // carries the ttpOperLinkLock marker, the change is refused with 422.
        if (obj.IsInstanceOf(_COMMON_OPERATION_TYPE) && !string.IsNullOrEmpty(_TEMPLATE_OPER_LINK_TYPE))
        {
            var isTemplate = (await _Repository.ObjectsStaticLinks.Find(obj, _TEMPLATE_OPER_LINK_TYPE, String.Empty, TechObjectsTypesLinkDirection.Parent, cancellationToken))
                .Where(usesLink => usesLink.Object1.Id == obj.Id && usesLink.Object2
                .IsInstanceOf(_COMMON_OPERATION_TYPE))
                .Select(usesLink => usesLink.Object2.Id)
                .ToList()
                .Any();

            if (isTemplate && attr.ObjectTypeAttribute.Markers.Contains("ttpOperLinkLock"))
            {
                return Problem(Resources.ObjectAttributeChangeRestrictedByModelSettings, statusCode:422);
            }
        }

        var attrName = attr.ObjectTypeAttribute.AttributeType.Name;
        // Can throw InvalidOperationException when the context type is a technology but the
        // context object is missing or is not a technology instance.
        var techContextType = await GetTechnologyTemplatedTypeInContext(cancellationToken);

        var singleTechnologysAttrs = new List<ITechObjectAttribute>();
        if (techContextType == TechTemplatedType.SingleTechnology)
        {
            // Any null step in the model lookup falls back to true, which means nothing is
            // propagated to other objects.
            var attrCanChangeValue = _Repository.Model.ObjectsTypes
                .GetById(obj.Type.Id)?.Attributes
                .GetByName(attrName)?
                .VariativeTechnologyOptions.Variant.CanChange ?? true;

            if (!attrCanChangeValue)
            {
                // When the variant cannot change, the same attribute on each object from
                // GetChangedObjects is collected so it receives the same value; a single read-only
                // object rejects the whole request before anything is written.
                var objectsToUpdate = await _Repository.TemplateManager.GetChangedObjects(obj, cancellationToken);

                if (objectsToUpdate.Any(item => item?.IsReadOnly is true))
                    return Problem(Resources.SingleTechnologyHasChangedReadOnlyObjects);

                foreach (var item in objectsToUpdate)
                {
                    // Null entries are skipped, and objects that lack the attribute are skipped
                    // below.
                    if (item is null)
                        continue;

                    var attribute = await item.Attributes.GetByName(attrName, cancellationToken);
                    if (attribute != null)
                    {
                        singleTechnologysAttrs.Add(attribute);
                    }
                }
            }
        }

        var valueType = attr.ObjectTypeAttribute.AttributeType.ValueType;
        ComplexValue newComplexValue;
        try
        {
            // The JSON is parsed against the attribute's value type; any exception from parsing
            // becomes a 422 instead of propagating.
            newComplexValue = ComplexValueFactory.CreateFromJson(valueType, attributeDescription.Value);
        }
        catch
        {
            return Problem(Welletec.Resources.DataFormatNotSupported, statusCode: 422);
        }

        // An empty value clears the attribute instead of setting it, first on the requested object
        // and then on each collected copy.
        if (newComplexValue.IsEmpty)
        {
            await attr.ClearValue(cancellationToken);
            foreach(var item in singleTechnologysAttrs)
            {
                await item.ClearValue(cancellationToken);
            }

            return NoContent();
        }
        
        
        // The same value instance is written to the requested attribute and then to every
        // collected copy, in order.
        await attr.SetValue(newComplexValue, cancellationToken);
        foreach (var item in singleTechnologysAttrs)
        {
            await item.SetValue(newComplexValue, cancellationToken);
        }
        return NoContent();
    }

    /// <summary>
    /// Fill external data.
    /// </summary>
    /// <param name="context">Tech data context.</param>
    /// <param name="id">Object identifier.</param>
    /// <param name="data">Dto FillExternalAttributesRequestDto.</param>
    /// <param name="cancellationToken">Cancellation token.</param>
    [HttpPost("fill-external-data")]
    [Consumes("application/json")]
    [Produces("application/json")]
    [ProducesResponseType(200)]
    [ProducesResponseType(typeof(ProblemDetails), 404)]
    public async Task<ActionResult<List<FillExternalObjectAttributesResponseDto>>> FillExternalData([FromHeader(Name = "tech-data-context")] TechDataContextDto context, [FromRoute] int id, 
        [FromBody] FillExternalAttributesRequestDto data, CancellationToken cancellationToken)
    {
        // The technology comes from the repository context, not the route; if the route id is that
        // same object, the loaded instance is reused instead of being fetched twice.
        var technology = await _Repository.Objects.GetById(_Repository.Context.ObjectId, cancellationToken);
        if (technology == null)
            return Problem(Resources.NotFoundObjectById, statusCode: 404);

        ITechObject? obj;
        if(_Repository.Context.ObjectId == id)
        {
            obj = technology;
        }
        else
        {
            obj = await _Repository.Objects.GetById(id, cancellationToken);
            if (obj == null)
                return Problem(Resources.NotFoundObjectById, statusCode: 404);
        }

        // An empty Names list selects every attribute type with a binding; otherwise only named
        // ones with a binding, so Names ["A","B"] where B has binding None leaves only A.
        var attributesTypes = data.Names.Any() ? 
            obj.Type.Attributes.Where(item => data.Names.Contains(item.AttributeType.Name) && item.Binding.Type != TechAttributeTypeBindingType.None).ToList() :
            obj.Type.Attributes.Where(item => item.Binding.Type != TechAttributeTypeBindingType.None).ToList();

        var operType = _Repository.Model.ObjectsTypes.GetByName(_COMMON_OPERATION_TYPE);

        if (operType is not null && obj.Type.IsDerivedFrom(operType) && attributesTypes.Any())
        {
            // If the object derives from the operation type and has any parent template-operation
            // link, attribute types marked ttpOperLinkLock are dropped from the fill.
            var templatesLinks = await obj.Links.Find(_TEMPLATE_OPER_LINK_TYPE, TechObjectsTypesLinkDirection.Parent, 
                _COMMON_OPERATION_TYPE, cancellationToken);
            if(templatesLinks.Any())
            {
                attributesTypes = attributesTypes.Where(item => item.Markers.All(mark => mark.Type.Name != "ttpOperLinkLock"))
                    .ToList();
            }
        }

        var technologyType = _Repository.Model.ObjectsTypes.GetByName(_COMMON_TECHNOLOGY_TYPE);
        if(technologyType is not null && technology.Type.IsDerivedFrom(technologyType) && attributesTypes.Any())
        {
            var techType = await _Repository.TemplateManager.GetTechnologyTemplatedType(technology, cancellationToken);
            // Inside a subtechnology, only attribute types whose variant CanChange are kept.
            if(techType == TechTemplatedType.Subtechnology)
            {
                attributesTypes = attributesTypes.Where(item => item.VariativeTechnologyOptions.Variant.CanChange).ToList();
            }
        }

        // Reaching an empty list after any of the filters above gives 404 rather than an empty
        // result.
        if (!attributesTypes.Any())
            return Problem(Resources.ObjectDoesNotContainsExternalAttributes, statusCode: 404);

        // Only names and the request's location are passed on; each result is mapped by
        // ConvertDto.
        var fillResults = await obj.Attributes.FillExternalData(attributesTypes.Select(item => item.AttributeType.Name).ToList(), 
            data.Location, cancellationToken);

        return Ok(fillResults.Select(ConvertDto));
    }


    /// <summary>
    /// Returns NotATechnology unless the context type derives from the technology type; only then
    /// is the context object loaded and its templated type asked of the template manager.
    /// </summary>
    private async Task<TechTemplatedType> GetTechnologyTemplatedTypeInContext(CancellationToken cancellationToken)
    {
        var result = TechTemplatedType.NotATechnology;
        if (IsObjectTypeTechnology())
        {
            var technology = await _Repository.Objects.GetById(_Repository.Context.ObjectId, cancellationToken);
            if (technology == null)
                throw new InvalidOperationException(Resources.NotFoundTechnologyById);

            if (!technology.IsInstanceOf(_COMMON_TECHNOLOGY_TYPE))
                throw new InvalidOperationException(Resources.ThisObjectIsNotTechnology);

            result = await _Repository.TemplateManager.GetTechnologyTemplatedType(technology, cancellationToken);
        }

        return result;
    }

    /// <summary>
    /// Returns false when either the context type id or the technology type name is not found in
    /// the model.
    /// </summary>
    private bool IsObjectTypeTechnology()
    {
        var objType = _Repository.Model.ObjectsTypes.GetById(_Repository.Context.TypeId);
        if (objType == null)
            return false;

        var techType = _Repository.Model.ObjectsTypes.GetByName(_COMMON_TECHNOLOGY_TYPE);
        if (techType == null)
            return false;

        return objType.IsDerivedFrom(techType);
    }

    /// <summary>
    /// Copies the fill result field by field, converting the attribute to its DTO.
    /// </summary>
    FillExternalObjectAttributesResponseDto ConvertDto(TechObjectAttributeFillExternalDataResultDto from) => new()
    {
        Attribute = from.Attribute.ToDto(),
        ErrorMessage = from.ErrorMessage,
        WasFilled = from.WasFilled,
    };
}
