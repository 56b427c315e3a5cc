/*
 * Collection of state types with first-match lookups by Id or by Name, each returning null when
 * nothing matches. Contains(name) is true exactly when GetByName finds an entry, and names are
 * matched ordinally and case-sensitively.
 */
using Welletec.Vertical.Core.Model;
using System.Collections.Generic;
using System.Linq;

namespace Welletec.Vertical.Core.Implementations
{
    internal class TechStateTypeEnumeration : TechEnumeration<ITechStateType>, ITechStateTypeEnumeration
    {
        public TechStateTypeEnumeration(IEnumerable<ITechStateType> items) : base(items)
        {
        }

        public ITechStateType GetById(int id) => Items.FirstOrDefault(item => item.Id == id);

        public ITechStateType GetByName(string name) => Items.FirstOrDefault(item => item.Name == name);

        public bool Contains(string name) => GetByName(name) != null;
    }
}
