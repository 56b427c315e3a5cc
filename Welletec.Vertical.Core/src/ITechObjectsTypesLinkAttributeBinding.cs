using Welletec.Vertical.Core.DataModels;

namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Представляет привязку атрибута.
    /// </summary>
    public interface ITechObjectsTypesLinkAttributeBinding
    {
        /// <summary>
        /// Тип привязки.
        /// </summary>
        TechAttributeTypeBindingType Type { get; set; }

        /// <summary>
        /// This is data object converter method.
        /// </summary>
        TechObjectsTypesLinkAttributeBindingDto ToDto();
    }
}
