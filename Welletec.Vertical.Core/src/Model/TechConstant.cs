namespace Welletec.Vertical.Core.Model
{
    /// <summary>
    /// Technological constant.
    /// </summary>
    public class TechConstant : ITechConstant
    {
        /// <summary>
        /// Copies every field from the transfer object as it stands, so null strings stay null and
        /// nothing is checked or trimmed.
        /// </summary>
        public TechConstant(TechConstantDto data, ITechModel model)
        {
            Model = model;
            Name = data.Name;
            Description = data.Description;
            Value = data.Value;
            DisplayName = data.DisplayName;
            GroupName = data.GroupName;
        }

        /// <summary>
        /// Technological data model to which the object belongs.
        /// </summary>
        public ITechModel Model { get; }

        /// <summary>
        /// Constant Group Name.
        /// </summary>
        public string GroupName { get; }

        /// <summary>
        /// Constant name.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// The display name of the constant.
        /// </summary>
        public string DisplayName { get; }

        /// <summary>
        /// Constant Description.
        /// </summary>
        public string Description { get; }
        
        /// <summary>
        /// Constant value.
        /// </summary>
        public string Value { get; }

        /// <summary>
        /// Create data transfer object <see cref="TechConstantDto"/>.
        /// </summary>
        public TechConstantDto ToDto()
        {
            // Round-trips exactly the fields read in the constructor; the owning model is not part
            // of the transfer object.
            return new TechConstantDto
            {
                Name = Name,
                Description = Description,
                Value = Value,
                DisplayName = DisplayName,
                GroupName = GroupName
            };
        }
    }
}
