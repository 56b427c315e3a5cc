using Welletec.Vertical.Core.DataModels;

namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Привязка типа технологического объекта к объектам других систем автоматизации
    /// </summary>
    public interface ITechObjectTypeBinding
    {
        /// <summary>
        /// Тип технологического объекта
        /// </summary>
        ITechObjectType ObjectType { get; }
        /// <summary>
        /// Тип привязки
        /// </summary>
        TechObjectTypeBindingType Type { get; }
        /// <summary>
        /// Тип ассоциации
        /// </summary>
        TechObjectTypeBindingAssociationType AssociationType { get; }
        /// <summary>
        /// Перечисление правил привязки
        /// </summary>
        ITechEnumeration<ITechObjectTypeBindingRule> Rules { get; }
        /// <summary>
        /// Возвращает dto-представление привязки типа технологического объекта к объектам других систем автоматизации
        /// </summary>
        TechObjectTypeBindingDto ToDto();
    }
}
