/*
 * Looks up a link's attributes by attribute type name or by attribute type. Each lookup returns
 * the first match or null, and each Contains overload reports whether its lookup found one.
 */
using System.Collections.Generic;
using System.Linq;
using Welletec.Vertical.Api.DataModels;

namespace Welletec.Vertical.Core.Implementations;

internal class TechObjectsTypesLinkAttributeEnumeration : TechEnumeration<ITechObjectsTypesLinkAttribute>, ITechObjectsTypesLinkAttributeEnumeration
{
    public TechObjectsTypesLinkAttributeEnumeration(IEnumerable<ITechObjectsTypesLinkAttribute> items) : base(items) { }

    public ITechObjectsTypesLinkAttribute GetByName(string name) => Items.FirstOrDefault(item => item.AttributeType.Name == name);

    /// <summary>
    /// Attribute types are compared by reference, so a different instance with the same id is not
    /// found.
    /// </summary>
    public ITechObjectsTypesLinkAttribute GetByType(ITechAttributeType type) => Items.FirstOrDefault(item => item.AttributeType == type);

    public bool Contains(string name) => GetByName(name) is not null;

    public bool Contains(ITechAttributeType type) => GetByType(type) is not null;
}
