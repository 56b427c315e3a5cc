namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Перечисление технологических типов объектов
    /// </summary>
    public interface ITechObjectTypeEnumeration : ITechEnumeration<ITechObjectType>
    {
        /// <summary>
        /// Возвращает технологический тип объекта по его идентификатору
        /// </summary>
        /// <param name="id">Идентификатор типа объекта</param>
        ITechObjectType GetById(int id);
        /// <summary>
        /// Возвращает технологический тип объекта по его внешнему идентификатору
        /// </summary>
        /// <param name="externalId">Внешний идентификатор</param>
        ITechObjectType GetByExternalId(int externalId);
        /// <summary>
        /// Возвращает тип объекта по его системному имени
        /// </summary>
        /// <param name="name">Системное имя</param>
        ITechObjectType GetByName(string name);
        /// <summary>
        /// Проверяет существует ли в перечислении тип объекта с системным именем
        /// </summary>
        /// <param name="name">Системное имя типа объекта</param>
        bool Contains(string name);
    }
}
