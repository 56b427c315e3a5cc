namespace Welletec.Vertical.Core.Implementations
{
    /// <summary>
    /// The interface to technological enumeration of attribute types.
    /// </summary>
    internal class TechAttributeTypeEnumeration : TechEnumeration<ITechAttributeType>, ITechAttributeTypeEnumeration
    {
        /// <summary>
        /// Every lookup is a linear scan; none of the keys is checked for uniqueness.
        /// </summary>
        public TechAttributeTypeEnumeration(IEnumerable<ITechAttributeType> items) : base(items)
        {
        }

        /// <summary>
        /// Get attribute type by ID.
        /// </summary>
        /// <returns>
        /// Property type <see cref="ITechAttributeType"/>, or null if object type with the given search criterion is not
        /// found.
        /// </returns>
        public ITechAttributeType GetById(int id)
        {
            // With duplicate ids the first matching item in enumeration order wins.
            return Items.FirstOrDefault(item => item.Id == id);
        }

        /// <summary>
        /// Get the attribute type by the external key.
        /// </summary>
        /// <returns>
        /// Property type <see cref="ITechAttributeType"/>, or null if object type with the given search criterion is not
        /// found.
        /// </returns>
        public ITechAttributeType GetByExternalId(int id)
        {
            // External ids are matched independently of Id, so both kinds of key can return
            // different items for the same number.
            return Items.FirstOrDefault(item => item.ExternalId == id);
        }

        /// <summary>
        /// Get attribute type by name.
        /// </summary>
        /// <returns>
        /// Property type <see cref="ITechAttributeType"/>, or null if the attribute type with the specified search criteria
        /// is not found.
        /// </returns>
        public ITechAttributeType GetByName(string name)
        {
            // Case-sensitive ordinal comparison; the first of several equal names wins.
            return Items.FirstOrDefault(item => item.Name == name);
        }

        /// <summary>
        /// Determines whether an element is in the enumeration.
        /// </summary>
        /// <param name="name">Attribute type name.</param>
        /// <returns>
        /// true, when found; otherwise, false.
        /// </returns>
        public bool Contains(string name)
        {
            // Uses name lookup only, so it says nothing about ids or external ids.
            return GetByName(name) != null;
        }
    }
}
