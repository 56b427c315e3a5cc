using Welletec.Vertical.Core.DataModels;
using Welletec.Vertical.Core.Model;
using Welletec.Vertical.Core.Scripting;

namespace Welletec.Vertical.Core.Implementations
{
    /// <summary>
    /// Technological data model.
    /// </summary>
    internal class TechModel : ITechModel
    {
        /// <summary>
        /// Creates an instance of the technological model.
        /// </summary>
        public TechModel(TechModelDto data)
        {
            // The script library is checked first so that no part of the model is built when it is
            // missing.
            if (data.Assembly == null)
            {
                throw new ArgumentException("Библиотека скриптов не найдена в данных.");
            }

            // Version is built before the collections; no collection below depends on it.
            Version = new TechVersionInfo(data.Version);
            // The Select calls are lazy and are handed on without ToList, so whether and when
            // items are created depends on the enumeration base class.
            AttributesTypes = new TechAttributeTypeEnumeration(data.Attributes.Select(item => new TechAttributeType(item, this)));
            MarkersTypes = new TechMarkerTypeEnumeration(data.Markers.Select(item => new TechMarkerType(item, this)));
            LinksTypes = new TechLinkTypeEnumeration(data.Links.Select(item => new TechLinkType(item, this)));
            // Object types are assigned before filters and numerators, which look them up through
            // model.ObjectsTypes; moving those lines above this one leaves the lookups without
            // types.
            ObjectsTypes = new TechObjectTypeEnumeration(data.Types.Select(item => new TechObjectType(item, this)));
            ObjectsTypesLinks = new TechObjectsTypesLinkEnumeration(data.TypesLinks.Select(item => new TechObjectsTypesLink(item, this)));
            StatesTypes = new TechStateTypeEnumeration(data.States.Select(item => new TechStateType(item, this)));
            // The fully qualified name picks this enumeration from the Implementations.Model
            // namespace rather than a type of the same name elsewhere.
            ObjectsTypesStates = new Implementations.Model.TechObjectTypeStateEnumeration(data.TypesStates.Select(item => new TechObjectTypeState(item, this)));
            // Filters resolve their object types from the model, so this line must stay after
            // ObjectsTypes is assigned.
            Filters = new TechFilterEnumeration(data.Filters.Select(item => new TechFilter(item, this)));
            Constants = new TechConstantEnumeration(data.Constants.Select(item => new TechConstant(item, this)));
            // Numerators resolve their parent type from the model and throw when it is missing, so
            // a dangling parent id fails the whole model load.
            Numerators = new TechNumeratorEnumeration(data.Numerators.Select(item => new TechNumerator(item, this)));
            // The dictionary is copied, so later changes to the transfer object's dictionary do
            // not reach the model; the byte arrays themselves are shared.
            CustomData = new Dictionary<Guid, byte[]>(data.CustomData);
            // The engine is created last, after every collection is in place.
            ScriptEngine = new CsScriptEngine(data.Assembly);
        }

        /// <summary>
        /// Versioning information.
        /// </summary>
        public TechVersionInfo Version { get; }

        /// <summary>
        /// An enumeration of attribute types.
        /// </summary>
        public ITechAttributeTypeEnumeration AttributesTypes { get; }

        /// <summary>
        /// An enumeration of object types.
        /// </summary>
        public ITechObjectTypeEnumeration ObjectsTypes { get; }

        /// <summary>
        /// An enumeration of link types.
        /// </summary>
        public ITechLinkTypeEnumeration LinksTypes { get; }

        /// <summary>
        /// An enumeration of object type links.
        /// </summary>
        public ITechObjectsTypesLinkEnumeration ObjectsTypesLinks { get; }

        /// <summary>
        /// An enumeration of state types.
        /// </summary>
        public ITechStateTypeEnumeration StatesTypes { get; }

        /// <summary>
        /// An enumeration of bindings of state types to object types.
        /// </summary>
        public ITechObjectTypeStateEnumeration ObjectsTypesStates { get; }

        /// <summary>
        /// An enumeration of marker types.
        /// </summary>
        public ITechMarkerTypeEnumeration MarkersTypes { get; }

        /// <summary>
        /// An enumeration of numerators.
        /// </summary>
        public ITechNumeratorEnumeration Numerators { get; }

        /// <summary>
        /// Enumeration of filters.
        /// </summary>
        public ITechFilterEnumeration Filters { get; }

        /// <summary>
        /// An enumeration of constants.
        /// </summary>
        public ITechConstantEnumeration Constants { get; }

        /// <summary>
        /// Data that extends the functionality of the technological model according to the API system.
        /// </summary>
        public IReadOnlyDictionary<Guid, byte[]> CustomData { get; }

        /// <summary>
        /// The script interpreter.
        /// </summary>
        public ITechScriptEngine ScriptEngine { get; }

        /// <summary>
        /// Create a process model data transfer object <see cref="TechModelDto"/>.
        /// </summary>
        public TechModelDto ToDto()
        {
            // Every collection is materialized with ToList, so the transfer object is detached
            // from the live enumerations.
            return new TechModelDto
            {
                Version = Version.ToDto(),
                Attributes = AttributesTypes.Select(item => item.ToDto()).ToList(),
                Types = ObjectsTypes.Select(item => item.ToDto()).ToList(),
                Links = LinksTypes.Select(item => item.ToDto()).ToList(),
                TypesLinks = ObjectsTypesLinks.Select(item => item.ToDto()).ToList(),
                States = StatesTypes.Select(item => item.ToDto()).ToList(),
                TypesStates = ObjectsTypesStates.Select(item => item.ToDto()).ToList(),
                Filters = Filters.Select(item => item.ToDto()).ToList(),
                Constants = Constants.Select(item => item.ToDto()).ToList(),
                Numerators = Numerators.Select(item => item.ToDto()).ToList(),
                Markers = MarkersTypes.Select(item => item.ToDto()).ToList(),
                CustomData = new Dictionary<Guid, byte[]>(CustomData.ToList())
            };
        }
    }
}
