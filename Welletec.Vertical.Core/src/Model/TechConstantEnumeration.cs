namespace Welletec.Vertical.Core.Model
{
    /// <summary>
    /// The interface to the enumeration of technological constants.
    /// </summary>
    internal class TechConstantEnumeration : TechEnumeration<ITechConstant>, ITechConstantEnumeration
    {
        /// <summary>
        /// Lookups scan the items on every call, so cost grows linearly with the number of
        /// constants.
        /// </summary>
        public TechConstantEnumeration(IEnumerable<ITechConstant> items) : base(items)
        {
        }

        /// <summary>
        /// Get a constant by name.
        /// </summary>
        /// <returns>
        /// The object constant <see cref="ITechConstant" />, or null if the constant with the given search criteria is not
        /// found.
        /// </returns>
        public ITechConstant GetByName(string name)
        {
            // Name comparison is ordinal and case-sensitive; with duplicate names only the first
            // in enumeration order is returned.
            return Items.FirstOrDefault(item => item.Name == name);
        }

        public ITechConstantEnumeration GetByGroupName(string groupName)
        {
            // Returns a new enumeration, empty rather than null when no constant has the group; a
            // null group name matches constants whose group is null.
            return new TechConstantEnumeration(Items.Where(item => item.GroupName == groupName));
        }

        /// <summary>
        /// Determines whether an element is in the enumeration.
        /// </summary>
        /// <param name="name">The name of the constant.</param>
        /// <returns>
        /// true, when found; otherwise, false.
        /// </returns>
        public bool Contains(string name)
        {
            // False both when the name is absent and when no item matches a null name.
            return GetByName(name) != null;
        }
    }
}
