// Stand-in for the maker's report engine data source (Welletec.Reports.Builder: DataSource, the
// processable object tree, its attributes and metadata, FileValue, TemplateObjectState), which no
// registry serves. The builder lists this tree in the reports it makes.
using System.Collections;
using System.Collections.ObjectModel;
using Welletec.ComplexValues;

namespace Welletec.Reports.Builder;

/// <summary>The data a build reports on: an object tree and the files its FileValues point to.</summary>
public class DataSource
{
    public ProcessableObjectTree ObjectsTree { get; } = new();

    /// <summary>Paths of external files by FileValue.LinkedFileId.</summary>
    public Dictionary<Guid, string> ExternalFiles { get; } = [];
}

/// <summary>Class hierarchy and filters of the tree's objects, by class or filter name.</summary>
public class ProcessableObjectTreeMetadata
{
    /// <summary>For each class, the names of all classes derived from it.</summary>
    public Dictionary<string, HashSet<string>> Classes { get; } = [];

    /// <summary>For each filter, the names of the classes it admits.</summary>
    public Dictionary<string, HashSet<string>> ClassesFilters { get; } = [];
}

/// <summary>A tree of objects under one root; enumerates all its objects, root first, in pre-order.</summary>
public class ProcessableObjectTree : IEnumerable<ProcessableObject>
{
    internal ProcessableObjectTree() => Root = new ProcessableObject("root", this);

    public ProcessableObject Root { get; }

    public ProcessableObjectTreeMetadata Metadata { get; } = new();

    /// <summary>The objects whose Id has that text.</summary>
    public IEnumerable<ProcessableObject> Find(string id) => this.Where(item => item.Id.ToString() == id);

    public IEnumerator<ProcessableObject> GetEnumerator() => Walk(Root).GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

    private static IEnumerable<ProcessableObject> Walk(ProcessableObject item) =>
        item.Children.SelectMany(Walk).Prepend(item);
}

/// <summary>An object of the tree: a class, a name, attributes and children.</summary>
public class ProcessableObject
{
    public ProcessableObject(string @class, ProcessableObjectTree tree)
    {
        Class = @class;
        Tree = tree;
        Children = new ProcessableObjectCollection(this);
    }

    public Guid Id { get; } = Guid.NewGuid();

    public string Class { get; }

    public string Name { get; set; } = string.Empty;

    /// <summary>Id of the object in the source data.</summary>
    public string SourceId { get; set; } = string.Empty;

    public ProcessableObjectTree Tree { get; }

    /// <summary>Set when the object is added to another's children.</summary>
    public ProcessableObject? Parent { get; internal set; }

    public ProcessableObjectCollection Children { get; }

    public ProcessableObjectAttributeCollection Attributes { get; } = [];

    /// <summary>True for the class itself and the classes the tree metadata derives from it.</summary>
    public bool IsInstanceOf(string className) =>
        Class == className || Tree.Metadata.Classes.TryGetValue(className, out var derived) && derived.Contains(Class);
}

/// <summary>Children of an object; adding a child makes the object its parent.</summary>
public class ProcessableObjectCollection : Collection<ProcessableObject>
{
    private readonly ProcessableObject _Owner;

    internal ProcessableObjectCollection(ProcessableObject owner) => _Owner = owner;

    protected override void InsertItem(int index, ProcessableObject item)
    {
        item.Parent = _Owner;
        base.InsertItem(index, item);
    }
}

public class ProcessableObjectAttribute
{
    public ProcessableObjectAttribute(string name, ComplexValue? value = null)
    {
        Name = name;
        Value = value;
    }

    public string Name { get; }

    public ComplexValue? Value { get; set; }
}

/// <summary>Attributes of an object; a name may occur more than once.</summary>
public class ProcessableObjectAttributeCollection : Collection<ProcessableObjectAttribute>
{
    /// <summary>The first attribute of that name, or null.</summary>
    public ProcessableObjectAttribute? this[string name] => this.FirstOrDefault(item => item.Name == name);

    public bool Contains(string name) => this[name] is not null;
}

/// <summary>A value that points to an external file of the data source (DataSource.ExternalFiles).</summary>
public class FileValue : ComplexValue
{
    public Guid LinkedFileId { get; set; }

    public override bool IsEmpty => LinkedFileId == Guid.Empty;

    public override string ToString(string? format, IFormatProvider? formatProvider) => LinkedFileId.ToString("N");
}

/// <summary>State of an object against its template original.</summary>
public enum TemplateObjectState
{
    Original,
    Added,
    Different,
    Edited,
    DifferentUnchanged,
    Deleted,
}
