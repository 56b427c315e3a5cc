using Welletec.Vertical.Core.DataModels;

namespace Welletec.Vertical.Core.Implementations
{
    /// <summary>
    /// Technological marker type.
    /// </summary>
    internal class TechMarkerType : ITechMarkerType
    {
        /// <summary>
        /// Creates an instance of the technological marker type.
        /// </summary>
        public TechMarkerType(TechMarkerTypeDto data, ITechModel model)
        {
            // Copies fields directly; nothing is validated.
            Model = model;
            Id = data.Id;
            Name = data.Name;
            DisplayName = data.DisplayName;
            Description = data.Description;
            IsSystem = data.IsSystem;
            // The value type is kept here but not enforced on marker values in this class.
            ValueType = data.ValueType;
        }

        /// <summary>
        /// Technological data model to which the object belongs.
        /// </summary>
        public ITechModel Model { get; }

        /// <summary>
        /// Type ID.
        /// </summary>
        public int Id { get; }

        /// <summary>
        /// The name of the type.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// The displayed name of type.
        /// </summary>
        public string DisplayName { get; }

        /// <summary>
        /// Type Description.
        /// </summary>
        public string Description { get; }

        /// <summary>
        /// Signature of the system type.
        /// </summary>
        public bool IsSystem { get; }

        /// <summary>
        /// Value type.
        /// </summary>
        public TechMarkerValueType ValueType { get; }

        /// <summary>
        /// Create tech marker type data transfer object.
        /// </summary>
        public TechMarkerTypeDto ToDto()
        {
            // Mirrors the constructor field for field; the model reference is not serialized.
            return new TechMarkerTypeDto
            {
                Id = Id,
                Name = Name,
                DisplayName = DisplayName,
                Description = Description,
                IsSystem = IsSystem,
                ValueType = ValueType
            };
        }
    }
}
