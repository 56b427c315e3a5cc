using Welletec.Vertical.Core.DataModels;

namespace Welletec.Vertical.Core.Implementations
{
    /// <summary>
    /// Technological filter.
    /// </summary>
    internal class TechFilter : ITechFilter
    {
        /// <summary>
        /// Creates an instance of a technological filter.
        /// </summary>
        public TechFilter(TechFilterDto data, ITechModel model)
        {
            // Object types must already be loaded in the model, since the filter resolves its
            // types from model.ObjectsTypes here.
            Model = model;
            Id = data.Id;
            Name = data.Name;
            DisplayName = data.DisplayName;
            Description = data.Description;
            IsSystem = data.IsSystem;
            // Ids with no matching object type are dropped silently, so ToDto may return fewer ids
            // than were loaded; duplicate ids collapse to one, and order follows the model, not
            // the transfer object.
            ObjectsTypes = new TechObjectTypeEnumeration(model.ObjectsTypes.Where(item => data.TypesIds.Contains(item.Id)));
        }

        /// <summary>
        /// Technological data model to which the object belongs.
        /// </summary>
        public ITechModel Model { get; }

        /// <summary>
        /// Filter ID.
        /// </summary>
        public int Id { get; }

        /// <summary>
        /// Filter name.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// The display name of the filter.
        /// </summary>
        public string DisplayName { get; }

        /// <summary>
        /// Filter description.
        /// </summary>
        public string Description { get; }

        /// <summary>
        /// Sign of a system filter.
        /// </summary>
        public bool IsSystem { get; }

        /// <summary>
        /// Object types to which the filter applies.
        /// </summary>
        public ITechObjectTypeEnumeration ObjectsTypes { get; }

        /// <summary>
        /// Create a tech filter data transfer object.
        /// </summary>
        public TechFilterDto ToDto()
        {
            // TypesIds is rebuilt from the resolved object types, so it contains only ids that
            // existed in the model at construction.
            return new TechFilterDto
            {
                Id = Id,
                Name = Name,
                DisplayName = DisplayName,
                Description = Description,
                IsSystem = IsSystem,
                TypesIds = ObjectsTypes.Select(item => item.Id).ToList(),
            };
        }
    }
}
