using Welletec.Vertical.Core.DataModels;

namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Типовой атрибут связи.
    /// </summary>
    public interface ITechObjectsTypesLinkAttribute : ITechMarkerOwner
    {
        /// <summary>
        /// Типовая связь-владелец типового атрибута.
        /// </summary>
        ITechObjectsTypesLink ObjectsTypesLink { get; }
        /// <summary>
        /// Тип атрибута.
        /// </summary>
        ITechAttributeType AttributeType { get; }
        /// <summary>
        /// These flags have no setter here, unlike IsQuantity and IsStructural on the owning typed
        /// link.
        /// </summary>
        bool IsValueRequired { get; }
        /// <summary>
        /// They can only be read through this contract.
        /// </summary>
        bool IsSystem { get; }
        /// <summary>
        /// Привязка атрибута.
        /// </summary>
        ITechObjectsTypesLinkAttributeBinding Binding { get; }
        /// <summary>
        /// Ограничения на возможные значения атрибута.
        /// </summary>
        ITechAttributeRestrictions Restrictions { get; }
        /// <summary>
        /// Коллекция маркеров.
        /// </summary>
        ITechMarkerEnumeration Markers { get; }
        /// <summary>
        /// Параметры вариативности для связи.
        /// </summary>
        ITechObjectTypeAttributeVariativeTechnologyOptions VariativeTechnologyOptions { get; }
        /// <summary>
        /// Права доступа.
        /// </summary>
        ITechPermissionsSet Permissions { get; }

        /// <summary>
        /// This is data object converter method.
        /// </summary>
        TechObjectsTypesLinkAttributeDto ToDto();
    }
}
