namespace Welletec.Vertical.Core.Implementations
{
    /// <summary>
    /// Technological link type.
    /// </summary>
    internal class TechLinkType : ITechLinkType
    {
        /// <summary>
        /// Creates an instance of a technological link type.
        /// </summary>
        public TechLinkType(TechLinkTypeDto data, ITechModel model)
        {
            // Copies the transfer object as it stands; no field is validated.
            Model = model;
            Id = data.Id;
            ExternalId = data.ExternalId;
            Name = data.Name;
            ReverseName = data.ReverseName;
            Orientation = data.Orientation;
            // The icon array is shared with the transfer object, not copied, so edits to either
            // are visible in both.
            Icon = data.Icon;
        }

        /// <summary>
        /// Technological data model to which the object belongs.
        /// </summary>
        public ITechModel Model { get; }

        /// <summary>
        /// Type ID.
        /// </summary>
        public int Id { get; }

        /// <summary>
        /// Foreign key of a type.
        /// </summary>
        public int ExternalId { get; }

        /// <summary>
        /// Type name.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// The name of the reverse link type.
        /// </summary>
        public string ReverseName { get; }

        /// <summary>
        /// Direction of visualization of the link type.
        /// </summary>
        public TechLinkOrientation Orientation { get; }

        /// <summary>
        /// Type icon.
        /// </summary>
        public byte[] Icon { get; }

        /// <summary>
        /// Create a link type data transfer object.
        /// </summary>
        public TechLinkTypeDto ToDto()
        {
            // Returns the same icon array instance held by this link type.
            return new TechLinkTypeDto
            {
                Id = Id,
                ExternalId = ExternalId,
                Name = Name,
                ReverseName = ReverseName,
                Orientation = Orientation,
                Icon = Icon
            };
        }
    }
}
