namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Интерфейс перечисления типовых связей.
    /// </summary>
    public interface ITechObjectsTypesLinkEnumeration : ITechEnumeration<ITechObjectsTypesLink>
    {
        /// <summary>
        /// Получить типовую связь по локальному идентификатору.
        /// </summary>
        /// <param name="id">Локальный идентификатор типовой связи.</param>
        /// <returns>Типовая связь.</returns>
        ITechObjectsTypesLink GetById(int id);
        /// <summary>
        /// Проверить наличие типовой связи с заданными параметрами.
        /// </summary>
        /// <param name="objectTypeId1">ID первого типа.</param>
        /// <param name="objectTypeId2">ID второго типа.</param>
        /// <param name="linkTypeId">ID типа связи.</param>
        /// <param name="direction">Направление связи.</param>
        /// <returns>Есть ли типовая связь.</returns>
        bool Contains(int objectTypeId1, int objectTypeId2, int linkTypeId, TechObjectsTypesLinkDirection direction);
        /// <summary>
        /// Проверить наличие типовой связи с заданными параметрами.
        /// </summary>
        /// <param name="objectType1">Первый тип.</param>
        /// <param name="objectType2">Второй тип.</param>
        /// <param name="linkType">Тип связи.</param>
        /// <param name="direction">Направление связи.</param>
        /// <returns>Есть ли типовая связь.</returns>
        bool Contains(ITechObjectType objectType1, ITechObjectType objectType2, ITechLinkType linkType, TechObjectsTypesLinkDirection direction);
        /// <summary>
        /// Найти типовые связи по типам и типу связи.
        /// </summary>
        /// <param name="objectTypeId1">ID первого типа.</param>
        /// <param name="objectTypeId2">ID второго типа.</param>
        /// <param name="linkTypeId">ID типа связи.</param>
        /// <param name="direction">Направление связи.</param>
        /// <returns>Типовые связи.</returns>
        ITechObjectsTypesLinkEnumeration Find(int objectTypeId1, int objectTypeId2, int? linkTypeId = null, TechObjectsTypesLinkDirection? direction = null);
        /// <summary>
        /// Найти типовые связи по типам и типу связи.
        /// </summary>
        /// <param name="objectType1">Первый тип.</param>
        /// <param name="objectType2">Второй тип.</param>
        /// <param name="linkType">Тип связи.</param>
        /// <param name="direction">Направление связи.</param>
        /// <returns>Типовые связи.</returns>
        ITechObjectsTypesLinkEnumeration Find(ITechObjectType objectType1, ITechObjectType objectType2, ITechLinkType? linkType = null, TechObjectsTypesLinkDirection? direction = null);
    }
}
