using Welletec.Vertical.Core.DataModels;

namespace Welletec.Vertical.Core.Implementations
{
    /// <summary>
    /// Technological numerator.
    /// </summary>
    internal class TechNumerator : ITechNumerator
    {
        /// <summary>
        /// Creates an instance of the process numerator.
        /// </summary>
        public TechNumerator(TechNumeratorDto data, ITechModel model)
        {
            // Requires the model's object types to be loaded already, since the parent is resolved
            // from them here.
            Model = model;
            Id = data.Id;
            Name = data.Name;
            DisplayName = data.DisplayName;
            Description = data.Description;
            // A parent id that matches no object type is treated as corrupted data instead of
            // leaving Parent null.
            Parent = model.ObjectsTypes.GetById(data.ParentId) ?? throw new IntegrityCorruptedException();
            Start = data.Start;
            Length = data.Length;
            Step = data.Step;
            // 0 is the ID of an imaginary function.
            var dataFunction = new TechScriptFunctionDto
            {
                Id = 0,
                Name = data.Name,
                ReturnType = "String",
                Body = data.Function.Body
            };
            // These four arguments give the generated script function its fixed signature; their
            // order and names are what the script body is written against.
            dataFunction.Arguments.Add(new TechScriptFunctionArgumentDto { TypeName = "ITechNumerator", Name = "numerator" });
            dataFunction.Arguments.Add(new TechScriptFunctionArgumentDto { TypeName = "ITechObjectsLink", Name = "link" });
            dataFunction.Arguments.Add(new TechScriptFunctionArgumentDto { TypeName = "ITechObjectsLink", Name = "prevLink" });
            dataFunction.Arguments.Add(new TechScriptFunctionArgumentDto { TypeName = "String", Name = "current" });
            // The function is built from a new transfer object, so its ToDto returns the generated
            // signature with Id 0 rather than the loaded function data.
            Function = new TechScriptFunction(dataFunction, this);
            // Parameters are created eagerly through Select and get the model, not this numerator.
            Parameters = new TechEnumeration<ITechNumeratorParameters>(data.Parameters.Select(item => new TechNumeratorParameters(item, model)));
        }

        /// <summary>
        /// Technological data model to which the object belongs.
        /// </summary>
        public ITechModel Model { get; }

        /// <summary>
        /// Numerator ID.
        /// </summary>
        public int Id { get; }

        /// <summary>
        /// Name of the numerator.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// The display name of the numerator.
        /// </summary>
        public string DisplayName { get; }

        /// <summary>
        /// Numerator description.
        /// </summary>
        public string Description { get; }

        /// <summary>
        /// Parent object type.
        /// </summary>
        public ITechObjectType Parent { get; }

        /// <summary>
        /// A numerator parameter list.
        /// </summary>
        public ITechEnumeration<ITechNumeratorParameters> Parameters { get; }

        /// <summary>
        /// The initial numbering account.
        /// </summary>
        public int Start { get; }

        /// <summary>
        /// Number length.
        /// </summary>
        public int Length { get; }

        /// <summary>
        /// Sorting step.
        /// </summary>
        public int Step { get; }

        /// <summary>
        /// Numbering function.
        /// </summary>
        public ITechScriptFunction Function { get; }

        /// <summary>
        /// Create a numerator data transfer object.
        /// </summary>
        public TechNumeratorDto ToDto()
        {
            // ParentId comes from the resolved parent, which the constructor guarantees is not
            // null.
            return new TechNumeratorDto
            {
                Id = Id,
                Name = Name,
                DisplayName = DisplayName,
                Description = Description,
                ParentId = Parent.Id,
                Start = Start,
                Length = Length,
                Step = Step,
                Function = Function.ToDto(),
                Parameters = Parameters.Select(item => item.ToDto()).ToList()
            };
        }
    }
}
