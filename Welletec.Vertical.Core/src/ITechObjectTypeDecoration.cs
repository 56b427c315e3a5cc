using Welletec.Vertical.Core.DataModels;

namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Оформление типа технологического объекта
    /// </summary>
    public interface ITechObjectTypeDecoration : ITechModelElementDecoration
    {
        /// <summary>
        /// Тип технологического объекта
        /// </summary>
        ITechObjectType Owner { get; }
        /// <summary>
        /// Перечисление групп атрибутов
        /// </summary>
        ITechEnumeration<ITechObjectTypeAttributesGroup> AttributesGroups { get; }
        /// <summary>
        /// Возвращает dto-представление оформления типа технологического объекта
        /// </summary>
        TechObjectTypeDecorationDto ToDto();
    }
}
