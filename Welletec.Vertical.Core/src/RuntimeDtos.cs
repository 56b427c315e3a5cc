/*
 * Two kinds of holder classes. The first are JSON transfer objects for objects, attributes, link
 * entries, files, checkouts, secondary views, users, processes, report templates and variative
 * data, each property named by JsonPropertyName. The later classes, from the attribute fill
 * results on, carry no JSON names and hold references to live interface instances such as
 * ITechObject or ITechObjectsLink rather than plain data. Templated states appear both as numbers
 * and as the enum itself, depending on the class.
 */
using System.Text.Json.Serialization;
using Welletec.ComplexValues;

namespace Welletec.Vertical.Core;

// Transfer objects of the repository side (objects, links, files, checkouts), filled by the
// repository implementation and read by the web parts. Property types follow the ITech* interface
// of the same name.

public class TechObjectDto
{
    [JsonPropertyName("id")]
    public int Id { get; set; }

    [JsonPropertyName("familyId")]
    public int FamilyId { get; set; }

    [JsonPropertyName("name")]
    public string Name { get; set; } = string.Empty;

    [JsonPropertyName("displayName")]
    public string DisplayName { get; set; } = string.Empty;

    [JsonPropertyName("version")]
    public string Version { get; set; } = string.Empty;

    [JsonPropertyName("typeId")]
    public int TypeId { get; set; }

    [JsonPropertyName("stateId")]
    public int StateId { get; set; }

    [JsonPropertyName("checkoutId")]
    public int CheckoutId { get; set; }

    /// <summary>
    /// ExternalId is text here, while the model-side DTOs keep ExternalId as an int.
    /// </summary>
    [JsonPropertyName("externalId")]
    public string ExternalId { get; set; } = string.Empty;

    /// <summary>
    /// <see cref="TechObjectAccessLevel"/> as a number.
    /// </summary>
    [JsonPropertyName("accessLevel")]
    public int AccessLevel { get; set; }

    /// <summary>
    /// IsReadOnly is a separate flag beside AccessLevel; no code here derives one from the other.
    /// </summary>
    [JsonPropertyName("isReadOnly")]
    public bool IsReadOnly { get; set; }

    /// <summary>
    /// <see cref="TechObjectTemplatedStates"/> as a number.
    /// </summary>
    [JsonPropertyName("templatedState")]
    public int TemplatedState { get; set; }
}

/// <summary>
/// A lighter object record without FamilyId, checkout id or external id, but with creation,
/// modification and checkout actions.
/// </summary>
public class TechObjectInfoDto
{
    [JsonPropertyName("id")]
    public int Id { get; set; }

    [JsonPropertyName("name")]
    public string Name { get; set; } = string.Empty;

    [JsonPropertyName("displayName")]
    public string DisplayName { get; set; } = string.Empty;

    [JsonPropertyName("version")]
    public string Version { get; set; } = string.Empty;

    [JsonPropertyName("typeId")]
    public int TypeId { get; set; }

    [JsonPropertyName("stateId")]
    public int StateId { get; set; }

    /// <summary>
    /// AccessLevel is a plain number here, as in TechObjectDto.
    /// </summary>
    [JsonPropertyName("accessLevel")]
    public int AccessLevel { get; set; }

    /// <summary>
    /// The three actions default to new TechActionDto instances, so a JSON lacking one still yields
    /// an object.
    /// </summary>
    [JsonPropertyName("creationAction")]
    public TechActionDto CreationAction { get; set; } = new();

    [JsonPropertyName("modificationAction")]
    public TechActionDto ModificationAction { get; set; } = new();

    [JsonPropertyName("checkoutAction")]
    public TechActionDto CheckoutAction { get; set; } = new();
}

public class TechObjectAttributeDto
{
    [JsonPropertyName("id")]
    public int Id { get; set; }

    [JsonPropertyName("attributeTypeId")]
    public int AttributeTypeId { get; set; }

    /// <summary>
    /// ExternalId may be null here, unlike the empty-string default of the other text fields.
    /// </summary>
    [JsonPropertyName("externalId")]
    public string? ExternalId { get; set; }

    [JsonPropertyName("name")]
    public string Name { get; set; } = string.Empty;

    [JsonPropertyName("valueType")]
    public ComplexValueType ValueType { get; set; }

    /// <summary>
    /// The value (a ComplexValue, or its transfer form).
    /// </summary>
    [JsonPropertyName("value")]
    public object? Value { get; set; }

    [JsonPropertyName("displayValue")]
    public string DisplayValue { get; set; } = string.Empty;

    [JsonPropertyName("isReadOnly")]
    public bool IsReadOnly { get; set; }
}

/// <summary>
/// Adds no members: it inherits every JSON property of TechObjectAttributeDto, so both serialize to
/// the same shape.
/// </summary>
public class TechObjectsLinkAttributeDto : TechObjectAttributeDto
{
}

/// <summary>
/// Adds LinkId and LinkEntryId to the inherited attribute fields.
/// </summary>
public class TechObjectsLinkEntryAttributeDto : TechObjectAttributeDto
{
    [JsonPropertyName("linkId")]
    public int LinkId { get; set; }

    [JsonPropertyName("linkEntryId")]
    public int LinkEntryId { get; set; }
}

public class TechObjectsLinkEntryDto
{
    [JsonPropertyName("id")]
    public int Id { get; set; }

    [JsonPropertyName("type")]
    public TechObjectsLinkEntryType Type { get; set; }

    [JsonPropertyName("key")]
    public string Key { get; set; } = string.Empty;

    [JsonPropertyName("familyKey")]
    public string FamilyKey { get; set; } = string.Empty;

    [JsonPropertyName("cadKey")]
    public string CadKey { get; set; } = string.Empty;

    [JsonPropertyName("cadPlacement")]
    public string CadPlacement { get; set; } = string.Empty;

    /// <summary>
    /// TechObjectsLinkEntry.ChangeProperties sends a single quantity as both minimum and maximum
    /// when it updates an entry.
    /// </summary>
    [JsonPropertyName("minQuantity")]
    public double MinQuantity { get; set; }

    [JsonPropertyName("maxQuantity")]
    public double MaxQuantity { get; set; }
}

public class TechObjectFileDto
{
    [JsonPropertyName("id")]
    public int Id { get; set; }

    [JsonPropertyName("name")]
    public string Name { get; set; } = string.Empty;

    /// <summary>
    /// Size is an int, so it holds at most int.MaxValue.
    /// </summary>
    [JsonPropertyName("size")]
    public int Size { get; set; }

    /// <summary>
    /// DateTime values are written in ISO 8601 form; the secondary view uses DateTimeOffset
    /// instead, which also carries the offset.
    /// </summary>
    [JsonPropertyName("creationDate")]
    public DateTime CreationDate { get; set; }

    [JsonPropertyName("modificationDate")]
    public DateTime ModificationDate { get; set; }

    [JsonPropertyName("isReadOnly")]
    public bool IsReadOnly { get; set; }

    [JsonPropertyName("path")]
    public string Path { get; set; } = string.Empty;
}

/// <summary>
/// ObjectId is kept as a plain number, not an object reference.
/// </summary>
public class TechCheckoutDto
{
    [JsonPropertyName("id")]
    public int Id { get; set; }

    [JsonPropertyName("description")]
    public string Description { get; set; } = string.Empty;

    [JsonPropertyName("creationDate")]
    public DateTime CreationDate { get; set; }

    [JsonPropertyName("objectId")]
    public int ObjectId { get; set; }
}

public class TechSecondaryViewDto
{
    [JsonPropertyName("id")]
    public int Id { get; set; }

    /// <summary>
    /// ParentId is nullable, so a view without a parent is written as JSON null rather than a
    /// number.
    /// </summary>
    [JsonPropertyName("parentId")]
    public int? ParentId { get; set; }

    [JsonPropertyName("number")]
    public string Number { get; set; } = string.Empty;

    [JsonPropertyName("creatorId")]
    public int CreatorId { get; set; }

    [JsonPropertyName("creatorName")]
    public string CreatorName { get; set; } = string.Empty;

    [JsonPropertyName("creationDate")]
    public DateTimeOffset CreationDate { get; set; }

    [JsonPropertyName("fileExtension")]
    public string FileExtension { get; set; } = string.Empty;
}

public class TechUserInfoDto
{
    /// <summary>
    /// Role ids as text; texts that are not Guids are dropped when read.
    /// </summary>
    [JsonPropertyName("roles")]
    public List<string> Roles { get; set; } = new();

    /// <summary>
    /// Login may be null, unlike most text fields here, which start empty.
    /// </summary>
    [JsonPropertyName("login")]
    public string? Login { get; set; }
}

public class TechProcessDto
{
    /// <summary>
    /// Guid values are serialized as strings in the standard hyphenated form.
    /// </summary>
    [JsonPropertyName("id")]
    public Guid Id { get; set; }

    [JsonPropertyName("state")]
    public TechProcessState State { get; set; }

    [JsonPropertyName("stateDescription")]
    public string StateDescription { get; set; } = string.Empty;

    /// <summary>
    /// LogEntries starts as an empty list; the Description of each entry may be null.
    /// </summary>
    [JsonPropertyName("logEntries")]
    public List<LogEntryDto> LogEntries { get; set; } = new();
}

public class LogEntryDto
{
    [JsonPropertyName("level")]
    public LogEntryLevel Level { get; set; }

    [JsonPropertyName("message")]
    public string Message { get; set; } = string.Empty;

    [JsonPropertyName("description")]
    public string? Description { get; set; }

    [JsonPropertyName("time")]
    public DateTime Time { get; set; }
}

public class TechReportTemplatesRepositoryEntryDto
{
    [JsonPropertyName("id")]
    public int Id { get; set; }

    /// <summary>
    /// Each template entry has both an int Id and a Guid Key.
    /// </summary>
    [JsonPropertyName("key")]
    public Guid Key { get; set; }

    [JsonPropertyName("name")]
    public string Name { get; set; } = string.Empty;

    [JsonPropertyName("isApplicable")]
    public bool IsApplicable { get; set; }

    [JsonPropertyName("isOperational")]
    public bool IsOperational { get; set; }

    [JsonPropertyName("code")]
    public string Code { get; set; } = string.Empty;

    [JsonPropertyName("caption")]
    public string Caption { get; set; } = string.Empty;

    [JsonPropertyName("form")]
    public string Form { get; set; } = string.Empty;

    [JsonPropertyName("standard")]
    public string Standard { get; set; } = string.Empty;
}

public class TechObjectVariativeDataDto
{
    /// <summary>
    /// Here TemplatedState is the enum itself, while TechObjectDto.TemplatedState keeps it as a
    /// number.
    /// </summary>
    [JsonPropertyName("templatedState")]
    public TechObjectTemplatedStates TemplatedState { get; set; }

    /// <summary>
    /// System.Text.Json writes the int keys of this dictionary as JSON property names, that is as
    /// strings, and parses them back.
    /// </summary>
    [JsonPropertyName("externalChildrenStates")]
    public Dictionary<int, TechObjectTemplatedStates> ExternalChildrenStates { get; set; } = new();

    [JsonPropertyName("originalObjectKeyAttr")]
    public string OriginalObjectKeyAttr { get; set; } = string.Empty;

    [JsonPropertyName("originalObjectId")]
    public int OriginalObjectId { get; set; }

    [JsonPropertyName("originalLinkId")]
    public int OriginalLinkId { get; set; }

    /// <summary>
    /// Each KeyValuePair is serialized as an object with Key and Value members; because these are
    /// lists, the pairs may repeat a key, which a dictionary could not.
    /// </summary>
    [JsonPropertyName("variativeObjects")]
    public List<KeyValuePair<int, string>> VariativeObjects { get; set; } = new();

    [JsonPropertyName("variativeObjectsFamilies")]
    public List<KeyValuePair<int, int>> VariativeObjectsFamilies { get; set; } = new();

    [JsonPropertyName("excludedChildrenObjects")]
    public List<KeyValuePair<int, int>> ExcludedChildrenObjects { get; set; } = new();
}

public class TechObjectsLinkVariativeDataDto
{
    /// <summary>
    /// A JSON without this property leaves 0 here, and TechObjectsLinkVariativeData built from it
    /// keeps 0, whereas its parameterless constructor starts at -1.
    /// </summary>
    [JsonPropertyName("originalLinkId")]
    public int OriginalLinkId { get; set; }
}

public class TechObjectStatesByVariantsDto
{
    [JsonPropertyName("variantId")]
    public int VariantId { get; set; }

    /// <summary>
    /// Each row pairs a variant, object, link and parent by id with a templated state.
    /// </summary>
    [JsonPropertyName("objectId")]
    public int ObjectId { get; set; }

    [JsonPropertyName("linkId")]
    public int LinkId { get; set; }

    [JsonPropertyName("parentId")]
    public int ParentId { get; set; }

    [JsonPropertyName("templatedState")]
    public TechObjectTemplatedStates TemplatedState { get; set; }
}

public class TechObjectDeleteResultDto
{
    /// <summary>
    /// Object may be null, and ErrorsMessages starts empty.
    /// </summary>
    [JsonPropertyName("object")]
    public TechObjectDto? Object { get; set; }

    [JsonPropertyName("wasDelete")]
    public bool WasDelete { get; set; }

    [JsonPropertyName("errorsMessages")]
    public List<string> ErrorsMessages { get; set; } = new();
}

/// <summary>
/// Attribute is declared non-null but starts as null! until the creator sets it, while the link
/// variant below declares it nullable.
/// </summary>
public class TechObjectAttributeFillExternalDataResultDto
{
    public ITechObjectAttribute Attribute { get; set; } = null!;

    public bool WasFilled { get; set; }

    public string ErrorMessage { get; set; } = string.Empty;
}

public class TechObjectLinkAttributeFillExternalDataResultDto
{
    public ITechObjectsLinkAttribute? Attribute { get; set; }

    public bool WasFilled { get; set; }

    public string ErrorMessage { get; set; } = string.Empty;
}

// Results of the repository operations.

public class TechObjectCopyResult
{
    public ITechObject? Object { get; set; }

    public ITechObjectsLink? Link { get; set; }

    /// <summary>
    /// Descriptions starts as an empty list, while Object and Link start null.
    /// </summary>
    public List<string> Descriptions { get; set; } = new();
}

/// <summary>
/// Adds VariativeLinks, which stays null unless set.
/// </summary>
public class TechObjectTemplatedCopyResult : TechObjectCopyResult
{
    public List<ITechObjectsLink>? VariativeLinks { get; set; }
}

public class TechObjectsLinkTemplatedCreationResult
{
    public ITechObjectsLink? Link { get; set; }

    public List<ITechObjectsLink>? VariativeLinks { get; set; }
}

/// <summary>
/// Both objects and Links are nullable and start null.
/// </summary>
public class TechObjectCreateVersionResult
{
    public ITechObject? TargetObject { get; set; }

    public ITechObject? InitialObject { get; set; }

    public List<ITechObjectsLink>? Links { get; set; }
}

public class TechObjectCreationActionInfoResult
{
    public int IdVersion { get; set; }

    /// <summary>
    /// CreationAction starts as null!, so code that builds this result must assign it.
    /// </summary>
    public ITechAction CreationAction { get; set; } = null!;
}

public class TechObjectFindPathResult
{
    /// <summary>
    /// One entry of the list FindObjectsPath returns, held as ints and a link type name.
    /// </summary>
    public int ObjectId { get; set; }

    public string LinkTypeName { get; set; } = string.Empty;

    public int Level { get; set; }
}

public class TechObjectGetPermissionResult
{
    /// <summary>
    /// OwnerId is text here and in the set request, but a Guid in TechObjectSetPermissionResult.
    /// </summary>
    public string OwnerId { get; set; } = string.Empty;

    public PermissionOwnerType OwnerType { get; set; }

    /// <summary>
    /// Permissions default to a TechPermissions built from 0.
    /// </summary>
    public TechPermissions Permissions { get; set; } = new(0);
}

public class TechObjectSetPermissionRequest
{
    public string OwnerId { get; set; } = string.Empty;

    public PermissionOwnerType OwnerType { get; set; }

    public TechPermissions Permissions { get; set; } = new(0);
}

public class TechObjectSetPermissionResult
{
    public Guid OwnerId { get; set; }

    public PermissionOwnerType OwnerType { get; set; }

    public string Description { get; set; } = string.Empty;
}
