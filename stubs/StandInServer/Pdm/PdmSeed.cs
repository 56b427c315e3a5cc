// Part of the stand-in for the document-management (PDM) server: the shape of its seed files in
// Seed/Pdm/ (the metadata of the one database, its organization and its effectivity rules). The
// metadata is read once and never changed by a call; names join it to what the clients send.
using Welletec.Vertical.Loodsman;

namespace StandInServer.Pdm;

/// <summary>database.json: the database's name (the x-loodsman-db-name header), its parameters (get-info-about-current-base mode 1)
/// and the names of the server's other databases, which Auth/databases lists but no call can name.</summary>
public class PdmDatabaseSeed
{
    public string Name { get; set; } = string.Empty;
    public List<string> Others { get; set; } = [];
    public List<GetInfoAboutCurrentBaseInfoMode1OutputDto> Params { get; set; } = [];
}

/// <summary>attributes.json: an attribute; Type is the value kind (ComplexValueType as an int).</summary>
public class PdmAttributeSeed
{
    public int Id { get; set; }
    public string Name { get; set; } = string.Empty;
    public int Type { get; set; }
    public string Default { get; set; } = string.Empty;
    public string List { get; set; } = string.Empty;
    public bool OnlyListItems { get; set; }
    public bool System { get; set; }
    /// <summary>Units of measurement (ids of Seed/ReferenceData/units.json), the default one flagged.</summary>
    public List<PdmMeasureSeed> Measures { get; set; } = [];
}

public class PdmMeasureSeed
{
    public Guid Id { get; set; }
    public bool Default { get; set; }
}

/// <summary>states.json: a state.</summary>
public class PdmStateSeed
{
    public int Id { get; set; }
    public string Name { get; set; } = string.Empty;
}

/// <summary>types.json: a type, its attributes and its states (the first one is the default state).</summary>
public class PdmTypeSeed
{
    public int Id { get; set; }
    public string Name { get; set; } = string.Empty;
    public string Description { get; set; } = string.Empty;
    /// <summary>Name of the parent type, if any.</summary>
    public string? Parent { get; set; }
    public string KeyAttribute { get; set; } = string.Empty;
    public bool IsDocument { get; set; }
    public bool Abstract { get; set; }
    public bool NoVersions { get; set; }
    public List<PdmTypeAttributeSeed> Attributes { get; set; } = [];
    public List<PdmTypeStateSeed> States { get; set; } = [];

    /// <summary>Id of the parent type, or null; set from Parent at load.</summary>
    public int? ParentId { get; set; }
}

public class PdmTypeAttributeSeed
{
    public string Name { get; set; } = string.Empty;
    public bool Obligatory { get; set; }
    /// <summary>Units overriding the attribute's own for this type; the attribute is "overridden" when set.</summary>
    public List<PdmMeasureSeed>? Measures { get; set; }
}

/// <summary>A state a type's objects may be in: its next states (all other states of the type when not given), the roles' rights and the level of access to attributes in it.</summary>
public class PdmTypeStateSeed
{
    public string Name { get; set; } = string.Empty;
    public List<string>? Next { get; set; }
    public List<PdmAclSeed>? Acl { get; set; }
    public int AttributeAccess { get; set; } = 3;
}

public class PdmAclSeed
{
    public string Role { get; set; } = string.Empty;
    public bool AllowCreate { get; set; }
    public bool AllowDelete { get; set; }
}

/// <summary>link-types.json: a link type; Orientation 0 vertical, 1 horizontal.</summary>
public class PdmLinkTypeSeed
{
    public int Id { get; set; }
    public string Name { get; set; } = string.Empty;
    public string InverseName { get; set; } = string.Empty;
    public int Orientation { get; set; }
}

/// <summary>type-links.json: which objects may be linked (parent type, child type, link type) and the link's attributes.</summary>
public class PdmTypeLinkSeed
{
    public int Id { get; set; }
    public string Parent { get; set; } = string.Empty;
    public string Child { get; set; } = string.Empty;
    public string LinkType { get; set; } = string.Empty;
    public bool IsQuantity { get; set; }
    public bool IsStructural { get; set; }
    /// <summary>1: the copy links the same child (external); 2: the child is copied too.</summary>
    public int OnCreateCopy { get; set; } = 2;
    /// <summary>1: a new version of the parent keeps the link.</summary>
    public int OnCreateVersion { get; set; } = 1;
    public List<PdmTypeLinkAttributeSeed> Attributes { get; set; } = [];
}

public class PdmTypeLinkAttributeSeed
{
    public string Name { get; set; } = string.Empty;
    public bool OnCreateCopy { get; set; } = true;
    public bool OnCreateVersion { get; set; } = true;
    public List<PdmMeasureSeed>? Measures { get; set; }
}

/// <summary>organization.json: the database's users (SsoGuid: the common server's user id), posts, units and roles.</summary>
public class PdmOrganizationSeed
{
    public List<PdmUserSeed> Users { get; set; } = [];
    public List<PdmSubjectSeed> Posts { get; set; } = [];
    public List<PdmSubjectSeed> Units { get; set; } = [];
    public List<RoleDto> Roles { get; set; } = [];
}

public class PdmUserSeed
{
    public int Id { get; set; }
    public string Login { get; set; } = string.Empty;
    public string FullName { get; set; } = string.Empty;
    public Guid SsoGuid { get; set; }
    /// <summary>Ids of the posts the user holds and of the units he is in.</summary>
    public List<int> Posts { get; set; } = [];
    public List<int> Units { get; set; } = [];
}

public class PdmSubjectSeed
{
    public int Id { get; set; }
    public string Name { get; set; } = string.Empty;
    public Guid SsoGuid { get; set; }
}

/// <summary>effectivity.json: the kinds of effectivity and the rules with their parameters and components.</summary>
public class PdmEffectivitySeed
{
    public List<GetEffsOutputDto> Effs { get; set; } = [];
    public List<PdmRuleSeed> Rules { get; set; } = [];
}

/// <summary>A rule; its parameters (ParamType 0 a state, 1 an attribute) are what an object's version must match.</summary>
public class PdmRuleSeed
{
    public int Id { get; set; }
    public string Name { get; set; } = string.Empty;
    public List<GetRuleParamsOutputDto> Params { get; set; } = [];
    public List<PdmRuleComponentSeed> Components { get; set; } = [];
}

public class PdmRuleComponentSeed
{
    public int Id { get; set; }
    public List<GetRuleComponentParamsOutputDto> Params { get; set; } = [];
}
