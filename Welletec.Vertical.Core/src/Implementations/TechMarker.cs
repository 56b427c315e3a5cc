using Welletec.Vertical.Core.DataModels;

namespace Welletec.Vertical.Core.Implementations
{
    /// <summary>
    /// Technological marker.
    /// </summary>
    internal class TechMarker : ITechMarker
    {
        /// <summary>
        /// Creates an instance of a technical marker.
        /// </summary>
        public TechMarker(TechMarkerDto data, ITechMarkerOwner owner, ITechMarkerType type)
        {
            // The marker data and the resolved marker type must agree, otherwise construction
            // fails; a null type throws before this check.
            if (data.MarkerTypeId != type.Id)
            {
                throw new ArgumentException("Идентификаторы маркеров не совпадают.");
            }

            Owner = owner;
            Type = type;
            // The value is stored as an untyped object and not checked against the type's value
            // type.
            Value = data.Value;
        }

        /// <summary>
        /// Marker owner.
        /// </summary>
        public ITechMarkerOwner Owner { get; }

        /// <summary>
        /// Marker type.
        /// </summary>
        public ITechMarkerType Type { get; }

        /// <summary>
        /// Marker value.
        /// </summary>
        public object Value { get; }

        /// <summary>
        /// Create a marker data transfer object.
        /// </summary>
        public TechMarkerDto ToDto()
        {
            // The type id is taken from the resolved type, which the constructor proved equals the
            // loaded id.
            return new TechMarkerDto
            {
                MarkerTypeId = Type.Id,
                Value = Value
            };
        }
    }
}
