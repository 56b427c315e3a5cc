namespace Welletec.Vertical.Core.Implementations
{
    /// <summary>
    /// Enumeration of technological marker types.
    /// </summary>
    internal class TechMarkerTypeEnumeration : TechEnumeration<ITechMarkerType>, ITechMarkerTypeEnumeration
    {
        /// <summary>
        /// Linear-scan lookups; duplicate ids or names are not rejected.
        /// </summary>
        public TechMarkerTypeEnumeration(IEnumerable<ITechMarkerType> items) : base(items)
        {
        }

        /// <summary>
        /// Get a type by ID.
        /// </summary>
        /// <returns>
        /// Marker type <see cref="ITechMarkerType"/> or null if a type with the given search criterion was not found.
        /// </returns>
        public ITechMarkerType GetById(int id)
        {
            // The first type with the id wins; null when absent.
            return Items.FirstOrDefault(item => item.Id == id);
        }

        /// <summary>
        /// Get a type by its name.
        /// </summary>
        /// <returns>
        /// Marker type <see cref="ITechMarkerType"/> or null if a type with the given search criterion was not found.
        /// </returns>
        public ITechMarkerType GetByName(string name)
        {
            // Case-sensitive name match; returns null for an unknown name.
            return Items.FirstOrDefault(item => item.Name == name);
        }

        /// <summary>
        /// Determines whether an element is in the enumeration.
        /// </summary>
        /// <param name="name">Name of the marker type.</param>
        /// <returns>
        /// true, when found; otherwise, false.
        /// </returns>
        public bool Contains(string name)
        {
            // Searches by name only.
            return GetByName(name) != null;
        }
    }
}
