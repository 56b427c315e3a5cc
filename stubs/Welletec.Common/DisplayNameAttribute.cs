// Stand-in for the maker's Welletec.Common display-name attribute, which no registry serves:
// names an enum member or a member by a key of a resources class.
using System.Resources;

namespace Welletec;

[AttributeUsage(AttributeTargets.All)]
public class DisplayNameAttribute : Attribute
{
    public DisplayNameAttribute(Type resourceType, string resourceKey)
    {
        ResourceType = resourceType;
        ResourceKey = resourceKey;
    }

    public Type ResourceType { get; }

    public string ResourceKey { get; }

    /// <summary>The text of the key in the resources embedded under the type's full name, or the key when it has none.</summary>
    public string DisplayName => new ResourceManager(ResourceType).GetString(ResourceKey) ?? ResourceKey;
}
