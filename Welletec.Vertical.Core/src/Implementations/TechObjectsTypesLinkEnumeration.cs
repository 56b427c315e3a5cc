/*
 * Holds object-types links and searches them by id, by an exact combination of endpoints, link
 * type and direction, or by partial criteria. The overloads that take ids compare ids, and the
 * ones that take objects compare references. Find returns a new enumeration with the matches and
 * leaves this one unchanged.
 */
using System.Collections.Generic;
using System.Linq;
using Welletec.Vertical.Api.DataModels;

namespace Welletec.Vertical.Core.Implementations;

internal class TechObjectsTypesLinkEnumeration : TechEnumeration<ITechObjectsTypesLink>, ITechObjectsTypesLinkEnumeration
{
    public TechObjectsTypesLinkEnumeration(IEnumerable<ITechObjectsTypesLink> items) : base(items) { }

    public ITechObjectsTypesLink GetById(int id) => Items.FirstOrDefault(item => item.Id == id);

    /// <summary>
    /// True when some link has exactly these endpoint ids in this order, this link type id and this
    /// direction. Swapping the two object type ids can change the answer.
    /// </summary>
    public bool Contains(int objectTypeId1, int objectTypeId2, int linkTypeId, TechObjectsTypesLinkDirection direction) => Items.FirstOrDefault(item => item.ObjectType1.Id == objectTypeId1 && item.ObjectType2.Id == objectTypeId2 && item.LinkType.Id == linkTypeId && item.Direction == direction) is not null;

    public bool Contains(ITechObjectType objectType1, ITechObjectType objectType2, ITechLinkType linkType, TechObjectsTypesLinkDirection direction) => Items.FirstOrDefault(item => item.ObjectType1 == objectType1 && item.ObjectType2 == objectType2 && item.LinkType == linkType && item.Direction == direction) is not null;

    /// <summary>
    /// Both endpoints must always match, in order; link type and direction narrow the result only
    /// when they are given. For example, Find(5, 7) keeps every link from type 5 to type 7 of any
    /// link type and direction, and Find(5, 7, 3) keeps only those with link type 3.
    /// </summary>
    public ITechObjectsTypesLinkEnumeration Find(int objectTypeId1, int objectTypeId2, int? linkTypeId = null, TechObjectsTypesLinkDirection? direction = null)
    {
        return new TechObjectsTypesLinkEnumeration(Items.Where(item =>
        {
            bool result = item.ObjectType1.Id == objectTypeId1 && item.ObjectType2.Id == objectTypeId2;

            if (linkTypeId != null)
            {
                result &= item.LinkType.Id == linkTypeId;
            }

            if (direction != null)
            {
                result &= item.Direction == direction;
            }

            return result;
        }));
    }

    /// <summary>
    /// Works like the id overload, but compares object types and link types by reference, so a null
    /// link type means any link type.
    /// </summary>
    public ITechObjectsTypesLinkEnumeration Find(ITechObjectType objectType1, ITechObjectType objectType2, ITechLinkType linkType = null, TechObjectsTypesLinkDirection? direction = null)
    {
        return new TechObjectsTypesLinkEnumeration(Items.Where(item =>
        {
            bool result = item.ObjectType1 == objectType1 && item.ObjectType2 == objectType2;

            if (linkType != null)
            {
                result &= item.LinkType == linkType;
            }

            if (direction != null)
            {
                result &= item.Direction == direction;
            }

            return result;
        }));
    }
}
