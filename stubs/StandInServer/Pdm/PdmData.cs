// Part of the stand-in for the document-management (PDM) server: the data its calls create and
// change. The master database is one PdmData; a checkout works on its own copy, in which what the
// checkout did not touch is the master's as it is now (taken anew at each call in the checkout),
// and its changes reach the master when it is saved or checked in (a change made in the checkout
// wins over the master's).
using System.Text.Json;

namespace StandInServer.Pdm;

public class PdmData
{
    public Dictionary<int, PdmVersion> Versions { get; set; } = [];
    public Dictionary<int, PdmLink> Links { get; set; } = [];
    public Dictionary<int, PdmEntry> Entries { get; set; } = [];
    public Dictionary<int, PdmAbsEntry> AbsEntries { get; set; } = [];
    /// <summary>Spec info of products, by "consumer|type id|product".</summary>
    public Dictionary<string, string> MainSpecInfo { get; set; } = [];
    public Dictionary<int, PdmSecondaryView> SecondaryViews { get; set; } = [];
    public Dictionary<int, PdmChangeGroup> ChangeGroups { get; set; } = [];
    public Dictionary<int, PdmVariant> Variants { get; set; } = [];

    public PdmData Clone() => Copy(this);

    /// <summary>Brings into this data what <paramref name="changed"/> changed since <paramref name="original"/>.</summary>
    public void Merge(PdmData original, PdmData changed)
    {
        Merge(Versions, original.Versions, changed.Versions);
        Merge(Links, original.Links, changed.Links);
        Merge(Entries, original.Entries, changed.Entries);
        Merge(AbsEntries, original.AbsEntries, changed.AbsEntries);
        Merge(MainSpecInfo, original.MainSpecInfo, changed.MainSpecInfo);
        Merge(SecondaryViews, original.SecondaryViews, changed.SecondaryViews);
        Merge(ChangeGroups, original.ChangeGroups, changed.ChangeGroups);
        Merge(Variants, original.Variants, changed.Variants);
    }

    private static void Merge<TKey, TValue>(Dictionary<TKey, TValue> target, Dictionary<TKey, TValue> original, Dictionary<TKey, TValue> changed)
        where TKey : notnull
    {
        foreach (var key in original.Keys.Union(changed.Keys).ToList())
        {
            var before = original.TryGetValue(key, out var value) ? JsonSerializer.Serialize(value) : null;
            var after = changed.TryGetValue(key, out value) ? JsonSerializer.Serialize(value) : null;
            if (before == after)
                continue;
            if (after is null)
                target.Remove(key);
            else
                target[key] = JsonSerializer.Deserialize<TValue>(after)!;
        }
    }

    private static T Copy<T>(T value) => JsonSerializer.Deserialize<T>(JsonSerializer.SerializeToUtf8Bytes(value))!;
}

/// <summary>A version of an object. Product is the key attribute's value; the versions of one product of one type form its family (MainId: the first version's id).</summary>
public class PdmVersion
{
    public int Id { get; set; }
    public int TypeId { get; set; }
    public string Product { get; set; } = string.Empty;
    public string Version { get; set; } = string.Empty;
    public int MainId { get; set; }
    public int ParentVersionId { get; set; }
    public int StateId { get; set; }
    /// <summary>Id of the checkout holding the version, 0 when free.</summary>
    public int IdLock { get; set; }
    /// <summary>Location of the reference-data object the version stands for (create-bo-object).</summary>
    public string Location { get; set; } = string.Empty;
    public int CreatorId { get; set; }
    public DateTime Created { get; set; }
    public DateTime Modified { get; set; }
    public Dictionary<string, PdmValue> Attributes { get; set; } = [];
    public List<PdmFile> Files { get; set; } = [];
    /// <summary>Access of users (type 0), posts (1) and units (2): 0 none, 1 read, 2 write and read, 3 full.</summary>
    public List<PdmPrivilege> Privileges { get; set; } = [];
    /// <summary>Change groups the version has, with their "basic" flag.</summary>
    public Dictionary<int, bool> ChangeGroups { get; set; } = [];
}

/// <summary>An attribute value as the client sends it (blob kinds: base64 text), its unit and its display value.</summary>
public class PdmValue
{
    public string Value { get; set; } = string.Empty;
    public string Unit { get; set; } = string.Empty;
    public string? Display { get; set; }
    public string Location { get; set; } = string.Empty;
}

public class PdmFile
{
    public int Id { get; set; }
    public string Name { get; set; } = string.Empty;
    public string LocalName { get; set; } = string.Empty;
    public DateTime Created { get; set; }
    public DateTime Modified { get; set; }
    public byte[] Content { get; set; } = [];
}

public class PdmPrivilege
{
    public int SubjectType { get; set; }
    public int SubjectId { get; set; }
    public int Access { get; set; }
}

/// <summary>A link from a parent version to a child version.</summary>
public class PdmLink
{
    public int Id { get; set; }
    public int LinkTypeId { get; set; }
    public int ParentId { get; set; }
    public int ChildId { get; set; }
    public double? MinQuantity { get; set; }
    public double? MaxQuantity { get; set; }
    public Dictionary<string, PdmValue> Attributes { get; set; } = [];
    /// <summary>Spec info by consumer.</summary>
    public Dictionary<string, string> SpecInfo { get; set; } = [];
}

/// <summary>An entry of a structural link.</summary>
public class PdmEntry
{
    public int Id { get; set; }
    public int LinkId { get; set; }
    public int Kind { get; set; } = 1;
    public double MinQuantity { get; set; }
    public double MaxQuantity { get; set; }
    public string Guid { get; set; } = string.Empty;
    public string FamilyKey { get; set; } = string.Empty;
    public string CadKey { get; set; } = string.Empty;
    public string CadPlacement { get; set; } = string.Empty;
    public Dictionary<string, PdmValue> Attributes { get; set; } = [];
}

/// <summary>A borrowing of entries from one version's links to another's (abs-entries); Id is the source side's id.</summary>
public class PdmAbsEntry
{
    public int Id { get; set; }
    public int TargetId { get; set; }
    public int SourceVersionId { get; set; }
    public int TargetVersionId { get; set; }
    public List<int> SourceLinkEntryIds { get; set; } = [];
    public List<int> TargetLinkEntryIds { get; set; } = [];
}

public class PdmSecondaryView
{
    public int Id { get; set; }
    public int ObjectId { get; set; }
    public int? ParentId { get; set; }
    public string Number { get; set; } = string.Empty;
    public int UserId { get; set; }
    public DateTimeOffset Created { get; set; }
    public string FileName { get; set; } = string.Empty;
    public byte[] Content { get; set; } = [];
}

public class PdmChangeGroup
{
    public int Id { get; set; }
    public string Name { get; set; } = string.Empty;
    public int Type { get; set; }
}

/// <summary>A variant of a change group, with the links that are its members.</summary>
public class PdmVariant
{
    public int Id { get; set; }
    public int GroupId { get; set; }
    public string Name { get; set; } = string.Empty;
    public bool IsBasic { get; set; }
    public List<int> LinkIds { get; set; } = [];
}
