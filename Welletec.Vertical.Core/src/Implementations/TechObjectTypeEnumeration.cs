/*
 * Collection of object types with first-match lookups by Id, ExternalId or Name, each returning
 * null when nothing matches. Contains(name) is true exactly when GetByName finds an entry, and
 * names are compared ordinally and case-sensitively.
 */
using Welletec.Vertical.Core.Model;
using System.Collections.Generic;
using System.Linq;

namespace Welletec.Vertical.Core.Implementations
{
    internal class TechObjectTypeEnumeration : TechEnumeration<ITechObjectType>, ITechObjectTypeEnumeration
    {
        public TechObjectTypeEnumeration(IEnumerable<ITechObjectType> items) : base(items)
        {
        }

        public ITechObjectType GetById(int id) => Items.FirstOrDefault(item => item.Id == id);

        public ITechObjectType GetByExternalId(int externalId) => Items.FirstOrDefault(item => item.ExternalId == externalId);

        public ITechObjectType GetByName(string name) => Items.FirstOrDefault(item => item.Name == name);

        public bool Contains(string name) => GetByName(name) != null;
    }
}
