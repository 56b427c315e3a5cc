/*
 * Plain property bags for the model's attribute, link, state and marker types, markers, filters,
 * constants, numerators, bindings, variative-technology options and dynamic-mode rules, with no
 * logic of their own. Every stored property has a fixed camelCase JSON name set by
 * JsonPropertyName, so renaming a C# property leaves the stored JSON unchanged, while changing a
 * JSON name breaks reading files already written. Strings start empty and nested objects and lists
 * start as new instances, so a property absent from the JSON keeps that default instead of null.
 */
using System.Text.Json.Serialization;
using Welletec.ComplexValues;
using Welletec.Vertical.Core.DataModels;

namespace Welletec.Vertical.Core;

// Transfer objects of the model elements (ITechX <-> TechXDto), stored inside TechModelDto.

public class TechAttributeTypeDto
{
    [JsonPropertyName("id")]
    public int Id { get; set; }

    /// <summary>
    /// ExternalId is stored beside Id as its own number; nothing here derives one from the other.
    /// </summary>
    [JsonPropertyName("externalId")]
    public int ExternalId { get; set; }

    [JsonPropertyName("name")]
    public string Name { get; set; } = string.Empty;

    [JsonPropertyName("displayName")]
    public string DisplayName { get; set; } = string.Empty;

    [JsonPropertyName("description")]
    public string Description { get; set; } = string.Empty;

    [JsonPropertyName("valueType")]
    public ComplexValueType ValueType { get; set; }

    [JsonPropertyName("isSystem")]
    public bool IsSystem { get; set; }

    /// <summary>
    /// An explicit null in the JSON still replaces this default with null; only an absent property
    /// keeps the new instance.
    /// </summary>
    [JsonPropertyName("restrictions")]
    public TechAttributeRestrictionsDto Restrictions { get; set; } = new();
}

public class TechLinkTypeDto
{
    [JsonPropertyName("id")]
    public int Id { get; set; }

    [JsonPropertyName("externalId")]
    public int ExternalId { get; set; }

    [JsonPropertyName("name")]
    public string Name { get; set; } = string.Empty;

    [JsonPropertyName("reverseName")]
    public string ReverseName { get; set; } = string.Empty;

    [JsonPropertyName("orientation")]
    public TechLinkOrientation Orientation { get; set; }

    /// <summary>
    /// System.Text.Json writes a byte array as a Base64 string and reads it back from one; an empty
    /// icon becomes an empty string.
    /// </summary>
    [JsonPropertyName("icon")]
    public byte[] Icon { get; set; } = [];
}

public class TechStateTypeDto
{
    [JsonPropertyName("id")]
    public int Id { get; set; }

    [JsonPropertyName("externalId")]
    public int ExternalId { get; set; }

    [JsonPropertyName("name")]
    public string Name { get; set; } = string.Empty;

    [JsonPropertyName("icon")]
    public byte[] Icon { get; set; } = [];
}

/// <summary>
/// Unlike the attribute, link and state types above, a marker type carries no external id.
/// </summary>
public class TechMarkerTypeDto
{
    [JsonPropertyName("id")]
    public int Id { get; set; }

    [JsonPropertyName("name")]
    public string Name { get; set; } = string.Empty;

    [JsonPropertyName("displayName")]
    public string DisplayName { get; set; } = string.Empty;

    [JsonPropertyName("description")]
    public string Description { get; set; } = string.Empty;

    [JsonPropertyName("isSystem")]
    public bool IsSystem { get; set; }

    [JsonPropertyName("valueType")]
    public TechMarkerValueType ValueType { get; set; }
}

public class TechMarkerDto
{
    /// <summary>
    /// On writing, the object-typed Value below is serialized by its runtime type, so any value the
    /// serializer can handle is stored as is.
    /// </summary>
    [JsonPropertyName("markerTypeId")]
    public int MarkerTypeId { get; set; }

    /// <summary>
    /// Read back from JSON, the value arrives as a JsonElement.
    /// </summary>
    [JsonPropertyName("value")]
    public object? Value { get; set; }
}

/// <summary>
/// TypesIds holds plain numbers rather than type objects, and an empty list is written as an empty
/// JSON array.
/// </summary>
public class TechFilterDto
{
    [JsonPropertyName("id")]
    public int Id { get; set; }

    [JsonPropertyName("name")]
    public string Name { get; set; } = string.Empty;

    [JsonPropertyName("displayName")]
    public string DisplayName { get; set; } = string.Empty;

    [JsonPropertyName("description")]
    public string Description { get; set; } = string.Empty;

    [JsonPropertyName("isSystem")]
    public bool IsSystem { get; set; }

    [JsonPropertyName("typesIds")]
    public List<int> TypesIds { get; set; } = new();
}

/// <summary>
/// Constants carry no numeric id, only GroupName and Name, and the value is always stored as text.
/// </summary>
public class TechConstantDto
{
    [JsonPropertyName("groupName")]
    public string GroupName { get; set; } = string.Empty;

    [JsonPropertyName("name")]
    public string Name { get; set; } = string.Empty;

    [JsonPropertyName("displayName")]
    public string DisplayName { get; set; } = string.Empty;

    [JsonPropertyName("description")]
    public string Description { get; set; } = string.Empty;

    [JsonPropertyName("value")]
    public string Value { get; set; } = string.Empty;
}

public class TechNumeratorDto
{
    [JsonPropertyName("id")]
    public int Id { get; set; }

    [JsonPropertyName("name")]
    public string Name { get; set; } = string.Empty;

    [JsonPropertyName("displayName")]
    public string DisplayName { get; set; } = string.Empty;

    [JsonPropertyName("description")]
    public string Description { get; set; } = string.Empty;

    [JsonPropertyName("parentId")]
    public int ParentId { get; set; }

    /// <summary>
    /// Start, Length and Step are stored exactly as set; this class performs no numbering
    /// arithmetic.
    /// </summary>
    [JsonPropertyName("start")]
    public int Start { get; set; }

    [JsonPropertyName("length")]
    public int Length { get; set; }

    [JsonPropertyName("step")]
    public int Step { get; set; }

    /// <summary>
    /// Function and Parameters default to new instances, so a numerator read without them still has
    /// an empty function and list.
    /// </summary>
    [JsonPropertyName("function")]
    public TechScriptFunctionDto Function { get; set; } = new();

    [JsonPropertyName("parameters")]
    public List<TechNumeratorParametersDto> Parameters { get; set; } = new();
}

public class TechObjectTypeAttributeBindingDto
{
    /// <summary>
    /// This binding and the links-type binding below have the same single field and the same JSON
    /// shape.
    /// </summary>
    [JsonPropertyName("type")]
    public TechAttributeTypeBindingType Type { get; set; }
}

public class TechObjectsTypesLinkAttributeBindingDto
{
    [JsonPropertyName("type")]
    public TechAttributeTypeBindingType Type { get; set; }
}

/// <summary>
/// The JSON names are plain Latin, so the Cyrillic first letter of Сoncept does not appear in the
/// stored JSON.
/// </summary>
public class TechObjectTypeBindingRuleDto
{
    [JsonPropertyName("group")]
    public string Group { get; set; } = string.Empty;

    /// <summary>
    /// The first letter is the Cyrillic С, as in ITechObjectTypeBindingRule.
    /// </summary>
    [JsonPropertyName("concept")]
    public string Сoncept { get; set; } = string.Empty;
}

/// <summary>
/// Prototype and variant options are nested objects, so the JSON has a prototype and a variant
/// sub-object, each defaulting to new.
/// </summary>
public class TechObjectTypeVariativeTechnologyOptionsDto
{
    [JsonPropertyName("prototype")]
    public TechObjectTypeVariativeTechnologyPrototypeOptionsDto Prototype { get; set; } = new();

    [JsonPropertyName("variant")]
    public TechObjectTypeVariativeTechnologyVariantOptionsDto Variant { get; set; } = new();
}

public class TechObjectTypeVariativeTechnologyPrototypeOptionsDto
{
    [JsonPropertyName("canCreate")]
    public bool CanCreate { get; set; }
}

public class TechObjectTypeVariativeTechnologyVariantOptionsDto
{
    [JsonPropertyName("canCreate")]
    public bool CanCreate { get; set; }

    [JsonPropertyName("canChange")]
    public bool CanChange { get; set; }

    [JsonPropertyName("canChangeSource")]
    public bool CanChangeSource { get; set; }
}

public class TechObjectTypeAttributeVariativeTechnologyOptionsDto
{
    [JsonPropertyName("prototype")]
    public TechObjectTypeAttributeVariativeTechnologyPrototypeOptionsDto Prototype { get; set; } = new();

    [JsonPropertyName("variant")]
    public TechObjectTypeAttributeVariativeTechnologyVariantOptionsDto Variant { get; set; } = new();
}

/// <summary>
/// Having no properties, this class is serialized as an empty JSON object.
/// </summary>
public class TechObjectTypeAttributeVariativeTechnologyPrototypeOptionsDto
{
}

public class TechObjectTypeAttributeVariativeTechnologyVariantOptionsDto
{
    [JsonPropertyName("canChange")]
    public bool CanChange { get; set; }
}

/// <summary>
/// Both name and value are text.
/// </summary>
public class TechReportTemplateAttributeValueDto
{
    [JsonPropertyName("name")]
    public string Name { get; set; } = string.Empty;

    [JsonPropertyName("value")]
    public string Value { get; set; } = string.Empty;
}

/// <summary>
/// A parameter instance carries Value and AllowAnyValue, while the rule parameter below carries
/// DefaultValue, IsHaveValue and IsAnyValue; both share Id and Type.
/// </summary>
public class TechDataDynamicModeParameterDto
{
    [JsonPropertyName("id")]
    public int Id { get; set; }

    [JsonPropertyName("type")]
    public TechDataDynamicModeRuleParameterType Type { get; set; }

    [JsonPropertyName("value")]
    public string Value { get; set; } = string.Empty;

    [JsonPropertyName("allowAnyValue")]
    public bool AllowAnyValue { get; set; }
}

public class TechDataDynamicModeRuleDto
{
    [JsonPropertyName("id")]
    public int Id { get; set; }

    [JsonPropertyName("name")]
    public string Name { get; set; } = string.Empty;
}

public class TechDataDynamicModeRuleParameterDto
{
    [JsonPropertyName("id")]
    public int Id { get; set; }

    [JsonPropertyName("type")]
    public TechDataDynamicModeRuleParameterType Type { get; set; }

    [JsonPropertyName("defaultValue")]
    public string DefaultValue { get; set; } = string.Empty;

    /// <summary>
    /// The JSON name isHaveValue is part of the stored format and stays as written.
    /// </summary>
    [JsonPropertyName("isHaveValue")]
    public bool IsHaveValue { get; set; }

    [JsonPropertyName("isAnyValue")]
    public bool IsAnyValue { get; set; }
}
