/*
 * A single argument of a script function: a type name, a name and a nullable flag, copied from its
 * DTO and back again. The owning function is kept as a back reference and is left out of ToDto.
 */
using Welletec.Vertical.Core.DataModels;
using Welletec.Vertical.Core.Model;

namespace Welletec.Vertical.Core.Implementations
{
    internal class TechScriptFunctionArgument : ITechScriptFunctionArgument
    {
        public TechScriptFunctionArgument(TechScriptFunctionArgumentDto data, ITechScriptFunction func)
        {
            Function = func;
            TypeName = data.TypeName;
            Name = data.Name;
            IsNullable = data.IsNullable;
        }

        public ITechScriptFunction Function { get; }

        public string TypeName { get; }

        public string Name { get; }

        public bool IsNullable { get; }

        public TechScriptFunctionArgumentDto ToDto() => new()
        {
            TypeName = TypeName,
            Name = Name,
            IsNullable = IsNullable,
        };
    }
}
