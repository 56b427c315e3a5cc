namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Перечисление типовых атрибутов связи.
    /// </summary>
    public interface ITechObjectsTypesLinkAttributeEnumeration : ITechEnumeration<ITechObjectsTypesLinkAttribute>
    {
        /// <summary>
        /// Получить типовый атрибут по имени.
        /// </summary>
        /// <param name="name">Имя атрибута.</param>
        /// <returns>Типовый атрибут.</returns>
        ITechObjectsTypesLinkAttribute GetByName(string name);
        /// <summary>
        /// Получить типовый атрибут по типу атрибута.
        /// </summary>
        /// <param name="type">Тип атрибута.</param>
        /// <returns>Типовый атрибут.</returns>
        ITechObjectsTypesLinkAttribute GetByType(ITechAttributeType type);
        /// <summary>
        /// Проверить наличие атрибута с указанным именем.
        /// </summary>
        /// <param name="name">Имя атрибута.</param>
        /// <returns>Есть ли указанный атрибут.</returns>
        bool Contains(string name);
        /// <summary>
        /// Проверить наличие атрибута указанного типа.
        /// </summary>
        /// <param name="type">Тип атрибута.</param>
        /// <returns>Есть ли указанный атрибут.</returns>
        bool Contains(ITechAttributeType type);
    }
}
