namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Перечисление атрибутов типа технологического объекта
    /// </summary>
    public interface ITechObjectTypeAttributeEnumeration : ITechEnumeration<ITechObjectTypeAttribute>
    {
        /// <summary>
        /// Возвращает атрибут типа технологического объекта по системному имени атрибута
        /// </summary>
        /// <param name="name">Системное имя атрибута</param>
        ITechObjectTypeAttribute GetByName(string name);
        /// <summary>
        /// Возвращает атрибут типа технологического объекта по типу атрибута
        /// </summary>
        /// <param name="type">Тип атрибута</param>
        ITechObjectTypeAttribute GetByType(ITechAttributeType type);
        /// <summary>
        /// Проверяет существует ли в перечислении атрибут типа технологического объекта с указанным системным именем
        /// </summary>
        /// <param name="name">Системное имя атрибута</param>
        bool Contains(string name);
        /// <summary>
        /// Проверяет существует ли в перечислении атрибут типа технологического объекта заданного типа атрибута
        /// </summary>
        /// <param name="type">Тип атрибута</param>
        bool Contains(ITechAttributeType type);
    }
}
