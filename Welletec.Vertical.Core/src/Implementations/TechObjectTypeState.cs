/*
 * Links an object type to a state type and carries the permissions for that pairing. Both ids are
 * resolved against the model when the object is built and written back as ids in ToDto.
 */
using Welletec.Vertical.Core.DataModels;
using Welletec.Vertical.Core.Model;

namespace Welletec.Vertical.Core.Implementations
{
    internal class TechObjectTypeState : ITechObjectTypeState
    {
        public TechObjectTypeState(TechObjectTypeStateDto data, ITechModel model)
        {
            Model = model;
            Id = data.Id;
            // The model's ObjectsTypes and StatesTypes must already be filled before this runs. An
            // id with no match throws IntegrityCorruptedException rather than leaving a null
            // reference.
            ObjectType = model.ObjectsTypes.GetById(data.ObjectTypeId) ?? throw new IntegrityCorruptedException();
            StateType = model.StatesTypes.GetById(data.StateTypeId) ?? throw new IntegrityCorruptedException();
            // Built last, so the permissions set receives this object with ObjectType and
            // StateType already assigned.
            Permissions = new TechPermissionsSet(data.Permissions, this);
        }

        public ITechModel Model { get; }

        public int Id { get; }

        public ITechObjectType ObjectType { get; }

        public ITechStateType StateType { get; }

        public ITechPermissionsSet Permissions { get; }

        public TechObjectTypeStateDto ToDto() => new()
        {
            Id = Id,
            ObjectTypeId = ObjectType.Id,
            StateTypeId = StateType.Id,
            Permissions = Permissions.ToDto(),
        };
    }
}
