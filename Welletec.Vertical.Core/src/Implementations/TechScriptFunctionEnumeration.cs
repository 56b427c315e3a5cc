/*
 * Collection of script functions with first-match lookups by Id or by Name, each returning null
 * when nothing matches. Contains(name) is true exactly when GetByName finds an entry, using
 * ordinal, case-sensitive comparison.
 */
using Welletec.Vertical.Core.Model.General;
using Welletec.Vertical.Core.Model;
using System.Collections.Generic;
using System.Linq;

namespace Welletec.Vertical.Core.Implementations
{
    internal class TechScriptFunctionEnumeration : TechEnumeration<ITechScriptFunction>, ITechScriptFunctionEnumeration
    {
        public TechScriptFunctionEnumeration(IEnumerable<ITechScriptFunction> items) : base(items)
        {
        }

        public ITechScriptFunction GetById(int id) => Items.FirstOrDefault(item => item.Id == id);

        public ITechScriptFunction GetByName(string name) => Items.FirstOrDefault(item => item.Name == name);

        public bool Contains(string name) => GetByName(name) != null;
    }
}
