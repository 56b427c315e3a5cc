namespace Welletec.Vertical.Core.Implementations
{
    /// <summary>
    /// The interface technological marker enumeration.
    /// </summary>
    internal class TechMarkerEnumeration : TechEnumeration<ITechMarker>, ITechMarkerEnumeration
    {
        /// <summary>
        /// Lookups scan the items on each call.
        /// </summary>
        public TechMarkerEnumeration(IEnumerable<ITechMarker> items) : base(items)
        {
        }

        /// <summary>
        /// Get a marker by name.
        /// </summary>
        /// <returns>
        /// Tech marker <see cref="ITechMarker"/>, or null if the marker with the given search criteria is not found.
        /// </returns>
        public ITechMarker GetByName(string name)
        {
            // Searches by the marker type's name, since markers carry no name of their own; the
            // first match wins.
            return Items.FirstOrDefault(item => item.Type.Name == name);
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
            // True when any marker of the named type is present.
            return GetByName(name) != null;
        }
    }
}
