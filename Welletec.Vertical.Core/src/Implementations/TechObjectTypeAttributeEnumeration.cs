/*
 * Collection of the attribute entries attached to an object type, looked up by the attribute
 * type's name or by the attribute type instance itself. Each Contains overload only checks whether
 * the matching Get method found an entry.
 */
using Welletec.Vertical.Core.Model;
using System.Collections.Generic;
using System.Linq;

namespace Welletec.Vertical.Core.Implementations
{
    internal class TechObjectTypeAttributeEnumeration : TechEnumeration<ITechObjectTypeAttribute>, ITechObjectTypeAttributeEnumeration
    {
        public TechObjectTypeAttributeEnumeration(IEnumerable<ITechObjectTypeAttribute> items) : base(items)
        {
        }

        /// <summary>
        /// Names are matched with the ordinal, case-sensitive string ==. With duplicate names the
        /// first entry wins, and no match returns null.
        /// </summary>
        public ITechObjectTypeAttribute GetByName(string name) => Items.FirstOrDefault(item => item.AttributeType.Name == name);

        public ITechObjectTypeAttribute GetByType(ITechAttributeType type) => Items.FirstOrDefault(item => item.AttributeType == type);

        public bool Contains(string name) => GetByName(name) != null;

        public bool Contains(ITechAttributeType type) => GetByType(type) != null;
    }
}
