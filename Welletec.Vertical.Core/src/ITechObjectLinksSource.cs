using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Источник данных межобъектных связей
    /// </summary>
    public interface ITechObjectLinksSource
    {
        /// <summary>
        /// Возвращает все межобъектные связи данного объекта в указанном направлении
        /// </summary>
        /// <param name="direction">Направление связи</param>
        /// <param name="cancellationToken">Токен отмены</param>
        Task<IReadOnlyList<ITechObjectsLink>> GetAllByDirection(TechObjectsTypesLinkDirection direction, CancellationToken cancellationToken);
        /// <summary>
        /// Возвращает межобъектную связь данного объекта по идентификатору
        /// </summary>
        /// <param name="id">Идентификатор связи</param>
        /// <param name="cancellationToken">Токен отмены</param>
        Task<ITechObjectsLink> GetById(int id, CancellationToken cancellationToken);
        /// <summary>
        /// Возвращает межобъектные связи данного объекта с указанными идентификаторами
        /// </summary>
        /// <param name="ids">Список идентификаторов межобъектных связей</param>
        /// <param name="cancellationToken">Токен отмены</param>
        Task<IReadOnlyList<ITechObjectsLink>> GetByIds(IEnumerable<int> ids, CancellationToken cancellationToken);
        /// <summary>
        /// Возвращает перечисление связей данного объекта удовлетворяющих фильтру
        /// </summary>
        /// <param name="linkName">Системное имя типа межобъектной СВЯЗИ (если указана пустая строка, то фильтр сработает для всех типов связей объектов)</param>
        /// <param name="direction">Направление связи</param>
        /// <param name="cancellationToken">Токен отмены</param>
        Task<IReadOnlyList<ITechObjectsLink>> Find(string linkName, TechObjectsTypesLinkDirection direction, CancellationToken cancellationToken);
        /// <summary>
        /// Возвращает связи указанного объекта с данным объектом
        /// </summary>
        /// <param name="obj">Технологический объект</param>
        /// <param name="cancellationToken">Токен отмены</param>
        Task<IReadOnlyList<ITechObjectsLink>> Find(ITechObject obj, CancellationToken cancellationToken);
        /// <summary>
        /// Возвращает перечисление связей данного объекта удовлетворяющих фильтру
        /// </summary>
        /// <param name="linkName">Системное имя типа межобъектной СВЯЗИ (если указана пустая строка, то фильтр сработает для всех типов связей объектов)</param>
        /// <param name="direction">Направление связи</param>
        /// <param name="typeName">Имя типа объекта (если указана пустая строка, то фильтр сработает связей с объектами всех типов)</param>
        /// <param name="cancellationToken">Токен отмены</param>
        Task<IReadOnlyList<ITechObjectsLink>> Find(string linkName, TechObjectsTypesLinkDirection direction, string typeName, CancellationToken cancellationToken);
        /// <summary>
        /// Проверяет есть ли у данного объекта связи с указанными параметрами
        /// </summary>
        /// <param name="linkName">Системное имя типа межобъектной СВЯЗИ (если указана пустая строка, то фильтр сработает для всех типов связей объектов)</param>
        /// <param name="direction">Направление связи</param>
        /// <param name="cancellationToken">Токен отмены</param>
        Task<bool> Any(string linkName, TechObjectsTypesLinkDirection direction, CancellationToken cancellationToken);
        /// <summary>
        /// Проверяет есть ли у данного объекта связи с указанными параметрами
        /// </summary>
        /// <param name="linkName">Системное имя типа межобъектной СВЯЗИ (если указана пустая строка, то фильтр сработает для всех типов связей объектов)</param>
        /// <param name="direction">Направление связи</param>
        /// <param name="typeName">Имя типа объекта (если указана пустая строка, то фильтр сработает связей с объектами всех типов)</param>
        /// <param name="cancellationToken">Токен отмены</param>
        Task<bool> Any(string linkName, TechObjectsTypesLinkDirection direction, string typeName, CancellationToken cancellationToken);
        /// <summary>
        /// Создает новую связь для данного объекта
        /// </summary>
        /// <param name="object2">Объект, с которым устанавливается связь</param>
        /// <param name="linkType">Тип связи</param>
        /// <param name="cancellationToken">Токен отмены</param>
        Task<ITechObjectsLink> Create(ITechObject object2, ITechLinkType linkType, CancellationToken cancellationToken);
        /// <summary>
        /// Возвращает все ребра графа связей текущего объекта
        /// </summary>
        /// <param name="cancellationToken">Токен отмены</param>
        Task<IReadOnlyList<ITechObjectsLink>> GetAllRecursive(CancellationToken cancellationToken);
    }
}
