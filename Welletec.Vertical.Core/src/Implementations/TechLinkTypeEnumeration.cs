namespace Welletec.Vertical.Core.Implementations
{
    /// <summary>
    /// The interface for a link type enumeration.
    /// </summary>
    internal class TechLinkTypeEnumeration : TechEnumeration<ITechLinkType>, ITechLinkTypeEnumeration
    {
        /// <summary>
        /// Lookups scan the items each time; no key is indexed or checked for uniqueness.
        /// </summary>
        public TechLinkTypeEnumeration(IEnumerable<ITechLinkType> items) : base(items)
        {
        }

        /// <summary>
        /// Get link type by ID
        /// </summary>
        /// <returns>
        /// Link type <see cref="ITechLinkType"/> or null if the type with the given search criterion was not found.
        /// </returns>
        public ITechLinkType GetById(int id)
        {
            // The first link type with the id is returned, or null.
            return Items.FirstOrDefault(item => item.Id == id);
        }

        /// <summary>
        /// Get the link type by the external key
        /// </summary>
        /// <returns>
        /// Link type <see cref="ITechLinkType"/> or null if the type with the given search criterion was not found.
        /// </returns>
        public ITechLinkType GetByExternalId(int externalId)
        {
            // External keys are a separate search from Id and may coincide with another item's Id.
            return Items.FirstOrDefault(item => item.ExternalId == externalId);
        }

        /// <summary>
        /// Get link type by name
        /// </summary>
        /// <returns>
        /// Link type <see cref="ITechLinkType"/> or null if the type with the given search criterion was not found.
        /// </returns>
        public ITechLinkType GetByName(string name)
        {
            // Matches Name only; ReverseName is never searched.
            return Items.FirstOrDefault(item => item.Name == name);
        }

        /// <summary>
        /// Determines whether an element is in the enumeration.
        /// </summary>
        /// <param name="name">Link type name.</param>
        /// <returns>
        /// true, when found; otherwise, false.
        /// </returns>
        public bool Contains(string name)
        {
            // False when only the reverse name matches.
            return GetByName(name) != null;
        }
    }
}
