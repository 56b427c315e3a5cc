using Welletec.Vertical.Core.DataModels;

namespace Welletec.Vertical.Core.Implementations
{
    /// <summary>
    /// Technological attribute constraints.
    /// </summary>
    internal class TechAttributeRestrictions : ITechAttributeRestrictions
    {
        /// <summary>
        /// Creates an instance of a technological attribute constraint.
        /// </summary>
        public TechAttributeRestrictions(TechAttributeRestrictionsDto data)
        {
            // Takes the transfer object's values directly; a null transfer object throws here.
            DefaultValue = data.DefaultValue;
            // Allowable values are kept as one raw string and are not parsed or validated in this
            // class.
            AllowableValues = data.AllowableValues;
            IsStrong = data.IsStrong;
            // The list instance is shared with the transfer object, so changes to either are seen
            // by both.
            MeasurementUnits = data.MeasurementUnits;
        }

        /// <summary>
        /// Default attribute value.
        /// </summary>
        public string DefaultValue { get; }

        /// <summary>
        /// Allowable attribute values.
        /// </summary>
        public string AllowableValues { get; }

        /// <summary>
        /// Sign of a strict restriction.
        /// </summary>
        public bool IsStrong { get; }

        /// <summary>
        /// List of dimensions of existing attribute values.
        /// </summary>
        public List<string> MeasurementUnits { get; }

        /// <summary>
        /// Attribute limitations data transfer object.
        /// </summary>
        public TechAttributeRestrictionsDto ToDto()
        {
            // The returned transfer object holds the same measurement units list, not a copy.
            return new TechAttributeRestrictionsDto
            {
                DefaultValue = DefaultValue,
                AllowableValues = AllowableValues,
                IsStrong = IsStrong,
                MeasurementUnits = MeasurementUnits
            };
        }
    }
}
