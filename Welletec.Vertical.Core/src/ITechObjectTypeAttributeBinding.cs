using Welletec.Vertical.Core.DataModels;

namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Привязка атрибута типа технологического объекта к объектам других систем автоматизации
    /// </summary>
    public interface ITechObjectTypeAttributeBinding
    {
        /// <summary>
        /// Тип привязки
        /// </summary>
        TechAttributeTypeBindingType Type { get; set; }
        /// <summary>
        /// Возвращает dto-представление привязки атрибута типа технологического объекта к объектам других систем автоматизации
        /// </summary>
        TechObjectTypeAttributeBindingDto ToDto();
    }
}
