/*
 * Collection of object-type/state pairings with lookups by the pair. The id-based overloads
 * compare ObjectType.Id and StateType.Id. The overloads that take objects compare interface
 * references, so a different instance with equal ids does not match. Find returns a new
 * enumeration of every matching pair, Contains reports whether any match exists, and GetById
 * returns the first entry with that Id or null.
 */
using Welletec.Vertical.Core.Model.General;
using Welletec.Vertical.Core.Model;
using System.Collections.Generic;
using System.Linq;

namespace Welletec.Vertical.Core.Implementations.Model
{
    internal class TechObjectTypeStateEnumeration : TechEnumeration<ITechObjectTypeState>, ITechObjectTypeStateEnumeration
    {
        public TechObjectTypeStateEnumeration(IEnumerable<ITechObjectTypeState> items) : base(items)
        {
        }

        public bool Contains(int objectTypeId, int stateTypeId) => Items.FirstOrDefault(item => item.ObjectType.Id == objectTypeId && item.StateType.Id == stateTypeId) != null;

        public bool Contains(ITechObjectType objectType, ITechStateType stateType) => Items.FirstOrDefault(item => item.ObjectType == objectType && item.StateType == stateType) != null;

        public ITechObjectTypeStateEnumeration Find(int objectTypeId, int stateTypeId) => new TechObjectTypeStateEnumeration(Items.Where(item => item.ObjectType.Id == objectTypeId && item.StateType.Id == stateTypeId));

        public ITechObjectTypeStateEnumeration Find(ITechObjectType objectType, ITechStateType stateType) => new TechObjectTypeStateEnumeration(Items.Where(item => item.ObjectType == objectType && item.StateType == stateType));

        public ITechObjectTypeState GetById(int id) => Items.FirstOrDefault(item => item.Id == id);
    }
}
