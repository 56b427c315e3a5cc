/*
 * Wraps a set of numerators and finds them by id, by name, or by the object types and link type
 * they suit. The three GetSuitableNumerators overloads chain: each one narrows the list from the
 * shorter overload, so numerators are matched by parent first, then by child, then by link type.
 * Each lookup returns the first match or null.
 */
using System.Collections.Generic;
using System.Linq;
using Welletec.Vertical.Api.DataModels;

namespace Welletec.Vertical.Core.Implementations;

internal class TechNumeratorEnumeration : TechEnumeration<ITechNumerator>, ITechNumeratorEnumeration
{
    public TechNumeratorEnumeration(IEnumerable<ITechNumerator> items)
        : base(items) { }

    public IReadOnlyList<ITechNumerator> GetAll() => Items;

    public ITechNumerator GetById(int id) => Items.FirstOrDefault(item => item.Id == id);

    public ITechNumerator GetByName(string name) => Items.FirstOrDefault(item => item.Name == name);

    /// <summary>
    /// A numerator matches when its parent's id equals the given type's Id or its BaseId, so only
    /// the type itself and its direct base are checked.
    /// </summary>
    public IReadOnlyList<ITechNumerator> GetSuitableNumerators(ITechObjectType parent) => base.Items
        .Where(numerator => numerator.Parent.Id == parent.Id || numerator.Parent.Id == parent.BaseId)
        .ToList();

    /// <summary>
    /// The child test reads the same way: some parameter must list a child whose id equals the
    /// child type's Id or its BaseId.
    /// </summary>
    public IReadOnlyList<ITechNumerator> GetSuitableNumerators(ITechObjectType parent, ITechObjectType child) => GetSuitableNumerators(parent)
        .Where(numerator => numerator.Parameters.Any(parameter => parameter.Children.Any(item => item.Id == child.Id || item.Id == child.BaseId)))
        .ToList();

    public IReadOnlyList<ITechNumerator> GetSuitableNumerators(ITechObjectType parent, ITechObjectType child, ITechLinkType linkType) => GetSuitableNumerators(parent, child)
        .Where(numerator => numerator.Parameters.Any(parameter => parameter.LinkTypes.Any(item => item.Id == linkType.Id)))
        .ToList();

    public bool Contains(string name) => GetByName(name) is not null;
}
