using Welletec.ComplexValues;
using Welletec.Vertical.Core.DataModels;

namespace Welletec.Vertical.Core.Implementations
{
    /// <summary>
    /// Technological attribute type.
    /// </summary>
    internal class TechAttributeType : ITechAttributeType
    {
        /// <summary>
        /// Creates an instance of the technological attribute type.
        /// </summary>
        public TechAttributeType(TechAttributeTypeDto data, ITechModel model)
        {
            // Model is kept so the type can reach sibling collections of the model it belongs to.
            Model = model;
            Id = data.Id;
            ExternalId = data.ExternalId;
            Name = data.Name;
            DisplayName = data.DisplayName;
            Description = data.Description;
            ValueType = data.ValueType;
            IsSystem = data.IsSystem;
            // Restrictions are always wrapped, so a transfer object without restrictions fails
            // construction rather than yielding a null Restrictions property.
            Restrictions = new TechAttributeRestrictions(data.Restrictions);
        }

        /// <summary>
        /// Technological data model to which the object belongs.
        /// </summary>
        public ITechModel Model { get; }

        /// <summary>
        /// Attribute ID.
        /// </summary>
        public int Id { get; }

        /// <summary>
        /// Foreign key for the attribute.
        /// </summary>
        public int ExternalId { get; }

        /// <summary>
        /// Attribute name.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// The displayed name of the attribute.
        /// </summary>
        public string DisplayName { get; }

        /// <summary>
        /// Attribute description.
        /// </summary>
        public string Description { get; }

        /// <summary>
        /// Attribute value type.
        /// </summary>
        public ComplexValueType ValueType { get; }

        /// <summary>
        /// Sign of a system attribute.
        /// </summary>
        public bool IsSystem { get; }

        /// <summary>
        /// Restrictions on the attribute type.
        /// </summary>
        public ITechAttributeRestrictions Restrictions { get; }

        /// <summary>
        /// Create a technological attribute type data transfer object.
        /// </summary>
        public TechAttributeTypeDto ToDto()
        {
            // Restrictions are converted back through their own ToDto, so the round trip nests the
            // same way the constructor reads it.
            return new TechAttributeTypeDto
            {
                Id = Id,
                ExternalId = ExternalId,
                Name = Name,
                DisplayName = DisplayName,
                Description = Description,
                ValueType = ValueType,
                IsSystem = IsSystem,
                Restrictions = Restrictions.ToDto()
            };
        }
    }
}
