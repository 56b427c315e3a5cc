namespace Welletec.Vertical.Core.Implementations
{
    /// <summary>
    /// The interface for an enumeration of a technical filter.
    /// </summary>
    internal class TechFilterEnumeration : TechEnumeration<ITechFilter>, ITechFilterEnumeration
    {
        /// <summary>
        /// Lookups are linear scans over the items passed in.
        /// </summary>
        public TechFilterEnumeration(IEnumerable<ITechFilter> items) : base(items)
        {
        }

        /// <summary>
        /// Get the filter by ID.
        /// </summary>
        /// <returns>
        /// Tech filter <see cref="ITechFilter"/> or null if the filter with the given search criterion was not found.
        /// </returns>
        public ITechFilter GetById(int id)
        {
            // Returns the first filter with the id, or null when none matches.
            return Items.FirstOrDefault(item => item.Id == id);
        }

        /// <summary>
        /// Get the filter by name.
        /// </summary>
        /// <returns>
        /// Tech filter <see cref="ITechFilter"/> or null if the filter with the given search criterion was not found.
        /// </returns>
        public ITechFilter GetByName(string name)
        {
            // Case-sensitive comparison; the first of several filters with the same name wins.
            return Items.FirstOrDefault(item => item.Name == name);
        }

        /// <summary>
        /// Determines whether an element is in the enumeration.
        /// </summary>
        /// <param name="name">Name of the filter.</param>
        /// <returns>
        /// true, when found; otherwise, false.
        /// </returns>
        public bool Contains(string name)
        {
            // Checks by name only, not by id.
            return GetByName(name) != null;
        }
    }
}
