/*
 * A state type whose values are copied from its DTO into read-only properties, plus a back
 * reference to the model. Id, ExternalId, Name and Icon round-trip through ToDto, but the model
 * reference does not.
 */
using Welletec.Vertical.Core.DataModels;
using Welletec.Vertical.Core.Model;

namespace Welletec.Vertical.Core.Implementations
{
    internal class TechStateType : ITechStateType
    {
        public TechStateType(TechStateTypeDto data, ITechModel model)
        {
            Model = model;
            Id = data.Id;
            ExternalId = data.ExternalId;
            Name = data.Name;
            Icon = data.Icon;
        }

        public ITechModel Model { get; }

        public int Id { get; }

        public int ExternalId { get; }

        public string Name { get; }

        /// <summary>
        /// The icon array is the same instance as the one in the DTO, and ToDto passes that
        /// instance on. Changing its bytes therefore shows up in every holder of the array.
        /// </summary>
        public byte[] Icon { get; }

        public TechStateTypeDto ToDto() => new()
        {
            Id = Id,
            Name = Name,
            Icon = Icon,
            ExternalId = ExternalId,
        };
    }
}
