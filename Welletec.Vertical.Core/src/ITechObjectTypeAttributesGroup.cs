using Welletec.Vertical.Core.DataModels;

namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Группа атрибутов типа технологического объекта
    /// </summary>
    public interface ITechObjectTypeAttributesGroup
    {
        /// <summary>
        /// Оформление типа объекта
        /// </summary>
        ITechObjectTypeDecoration Decoration { get; }
        /// <summary>
        /// Имя группы атрибутов
        /// </summary>
        string Name { get; }
        /// <summary>
        /// Перечисление элементов группы
        /// </summary>
        ITechEnumeration<ITechObjectTypeAttributesGroupItem> Items { get; }
        /// <summary>
        /// Возвращает dto-представление группы атрибутов типа технологического объекта
        /// </summary>
        TechObjectTypeAttributesGroupDto ToDto();
    }
}
