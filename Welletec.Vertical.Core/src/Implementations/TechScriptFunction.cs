/*
 * A script function described by its name, display name, description, return type, arguments and
 * body text. Arguments are built from their DTOs with this function as their parent. Signature
 * renders a declaration string from the return type, name and arguments. ToDto copies every field
 * back, and each argument is written through its own ToDto.
 */
using Welletec.Vertical.Core.DataModels;
using Welletec.Vertical.Core.Model;
using Welletec.Vertical.Core.Model.General;
using System.Linq;

namespace Welletec.Vertical.Core.Implementations
{
    internal class TechScriptFunction : ITechScriptFunction
    {
        /// <summary>
        /// Owner is typed as object, so any kind of parent can hold a function. Nothing in this
        /// class reads it, and ToDto does not write it.
        /// </summary>
        public TechScriptFunction(TechScriptFunctionDto data, object owner)
        {
            Owner = owner;
            Id = data.Id;
            Name = data.Name;
            DisplayName = data.DisplayName;
            Description = data.Description;
            ReturnType = data.ReturnType;
            Arguments = new TechEnumeration<ITechScriptFunctionArgument>(data.Arguments.Select(item => new TechScriptFunctionArgument(item, this)));
            Body = data.Body;
        }

        public object Owner { get; }

        public int Id { get; }

        public string Name { get; }

        public string DisplayName { get; }

        public string Description { get; }

        public string ReturnType { get; }

        public ITechEnumeration<ITechScriptFunctionArgument> Arguments { get; }

        public string Body { get; }

        public string Signature
        {
            get
            {
                // A null or empty return type is shown as void.
                string returnType = string.IsNullOrEmpty(ReturnType) ? "void" : ReturnType;
                if (Arguments.Any())
                {
                    // Each argument renders as its type name, a question mark if nullable, a
                    // space, then its name. Example: empty ReturnType, Name Calc, and arguments
                    // int a and nullable string b give "void Calc(int a, string? b)".
                    string arguments = string.Join(", ", Arguments.Select(item => item.TypeName + (item.IsNullable ? "?" : string.Empty) + " " + item.Name));
                    // The string is rebuilt on every read of Signature and then interned, so equal
                    // signatures share one string instance.
                    return string.Intern($"{returnType} {Name}({arguments})");
                }
                else
                {
                    return string.Intern(returnType + " " + Name + "()");
                }
            }
        }

        public TechScriptFunctionDto ToDto() => new()
        {
            Id = Id,
            Name = Name,
            DisplayName = DisplayName,
            Description = Description,
            ReturnType = ReturnType,
            Arguments = Arguments.Select(item => item.ToDto()).ToList(),
            Body = Body,
        };
    }
}
