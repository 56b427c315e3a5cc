using Welletec.Vertical.Core.DataModels;

namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Интерфейс источника данных о связях между техническими объектами.
    /// </summary>
    public interface ITechObjectsLinksSource
    {
        /// <summary>
        /// Получить информацию о связи по локальному идентификатору.
        /// </summary>
        /// <param name="id">Локальный идентификатор.</param>
        /// <param name="cancellationToken">Токен отмены запроса.</param>
        /// <returns>Информацию о связи.</returns>
        Task<ITechObjectsLink> GetById(int id, CancellationToken cancellationToken);

        /// <summary>
        /// Получить информацию о связях по локальным идентификаторам.
        /// </summary>
        /// <param name="ids">Локальные идентификаторы.</param>
        /// <param name="cancellationToken">Токен отмены запроса.</param>
        /// <returns>Информацию о связях.</returns>
        Task<IReadOnlyList<ITechObjectsLink>> GetByIds(IEnumerable<int> ids, CancellationToken cancellationToken);

        /// <summary>
        /// Удалить связь по локальному идентификатору.
        /// </summary>
        /// <param name="id">Локальный идентификатор.</param>
        /// <param name="cancellationToken">Токен отмены запроса.</param>
        Task DeleteById(int id, CancellationToken cancellationToken);

        /// <summary>
        /// Удалить связи по локальным идентификаторам.
        /// </summary>
        /// <param name="ids">Локальные идентификаторы.</param>
        /// <param name="cancellationToken">Токен отмены запроса.</param>
        Task DeleteByIds(List<int> ids, CancellationToken cancellationToken);

        /// <summary>
        /// Найти информацию о связях по именам и типу связи.
        /// </summary>
        /// <param name="objects">Объекты по этому зеркалу.</param>
        /// <param name="linkName">Имя связи.</param>
        /// <param name="direction">Направление связи.</param>
        /// <param name="cancellationToken">Токен отмены запроса.</param>
        /// <returns>Информацию о связях</returns>
        Task<IReadOnlyList<ITechObjectsLink>> Find(List<ITechObject> objects, string linkName, TechObjectsTypesLinkDirection direction, CancellationToken cancellationToken);

        /// <summary>
        /// Найти информацию о связях по именам и типу связи.
        /// </summary>
        /// <param name="objects">Объекты по этому зеркалу.</param>
        /// <param name="linkNames">Имена связей.</param>
        /// <param name="direction">Направление связи.</param>
        /// <param name="cancellationToken">Токен отмены запроса.</param>
        /// <returns>Информацию о связях.</returns>
        Task<IReadOnlyList<ITechObjectsLink>> Find(List<ITechObject> objects, IEnumerable<string> linkNames, TechObjectsTypesLinkDirection direction, CancellationToken cancellationToken);

        /// <summary>
        /// Получить информацию о связи по ID1, ID2 и имени.
        /// </summary>
        /// <param name="techObject">Объект.</param>
        /// <param name="typeName">Имя типа.</param>
        /// <param name="linkName">Имя связи.</param>
        /// <param name="direction">Направление связи.</param>
        /// <param name="cancellationToken">Токен отмены запроса.</param>
        /// <returns>Информация о связях.</returns>
        Task<IReadOnlyList<ITechObjectsLink>> Find(ITechObject techObject, string linkName, string? typeName, TechObjectsTypesLinkDirection direction, CancellationToken cancellationToken);

        /// <summary>
        /// Создать копию связи с привязкой к операциям.
        /// </summary>
        /// <param name="copyLink">Копируемая связь.</param>
        /// <param name="object1">Родительский объект.</param>
        /// <param name="object2">Дочерний объект.</param>
        /// <param name="cancellationToken">Токен отмены запроса.</param>
        /// <returns>Созданная копия.</returns>
        Task<ITechObjectsLink> CreateCopy(ITechObjectsLink copyLink, ITechObject? object1, ITechObject? object2, CancellationToken cancellationToken);
        /// <summary>
        /// Получить список дочерних связей связей по указанному техническому объекту.
        /// </summary>
        /// <param name="techObject">Технический объект.</param>
        /// <param name="direction">Направление связи.</param>
        /// <param name="cancellationToken">Токен отмены запроса.</param>
        /// <returns>Список дочерних связей.</returns>
        Task<IReadOnlyList<ITechObjectsLink>> GetObjectLinks(ITechObject techObject, TechObjectsTypesLinkDirection direction, CancellationToken cancellationToken);
        /// <summary>
        /// Проверить, есть ли связь с определенным объектом, с определенным именем, определенного типа и определенного направления.
        /// </summary>
        /// <param name="techObject">Объект.</param>
        /// <param name="linkName">Имя связи.</param>
        /// <param name="direction">Направление связи.</param>
        /// <param name="typeName">Имя типа.</param>
        /// <param name="cancellationToken">Токен отмены запроса.</param>
        /// <returns>Есть ли вообще какая нибудь связь.</returns>
        Task<bool> Any(ITechObject techObject, string linkName, TechObjectsTypesLinkDirection direction, string typeName, CancellationToken cancellationToken);
        /// <summary>
        /// Проверить, есть ли связь с определенным объектом, с определенным именем и определенного направления.
        /// </summary>
        /// <param name="techObject">Объект.</param>
        /// <param name="linkName">Имя связи.</param>
        /// <param name="direction">Направление связи.</param>
        /// <param name="cancellationToken">Токен отмены запроса.</param>
        /// <returns>Есть ли вообще какая нибудь связь.</returns>
        Task<bool> Any(ITechObject techObject, string linkName, TechObjectsTypesLinkDirection direction, CancellationToken cancellationToken);

        /// <summary>
        /// Поиск пути по связям от объекта 1 до объекта 2, по минимуму объектов.
        /// </summary>
        /// <param name="objectId1">Ид объекта-родителя, от которого начинается поиск.</param>
        /// <param name="objectId2">Ид объекта, которым заканчивается поиск.</param>
        /// <param name="cancellationToken">Токен отмены запроса.</param>
        /// <returns>Список найденны путей. Одного или ни одного.</returns>
        Task<IReadOnlyList<TechObjectFindPathResult>> FindObjectsPath(int objectId1, int objectId2, CancellationToken cancellationToken);
        /// <summary>
        /// Поиск пути по связям родителя и связи до объекта, у чего родитель связи, по минимуму связей.
        /// </summary>
        /// <param name="rootObjectId">Ид объекта-родителя, от которого начинается поиск.</param>
        /// <param name="link">Связь, по которой начинается поиск.</param>
        /// <param name="cancellationToken">Токен отмены запроса.</param>
        /// <returns>Список найденны путей. Одного или ни одного.</returns>
        Task<IReadOnlyList<ITechObjectsLink>> FindLinksPath(int rootObjectId, ITechObjectsLink link, CancellationToken cancellationToken);
        /// <summary>
        /// Поиск всех путей по связям от объекта 1 до объекта 2.
        /// </summary>
        /// <param name="objectId1">Ид объекта-родителя, от которого начинается поиск.</param>
        /// <param name="objectId2">Ид объекта, которым заканчивается поиск.</param>
        /// <param name="cancellationToken">Токен отмены запроса.</param>
        /// <returns>Список найденны путей.</returns>
        Task<IReadOnlyList<IReadOnlyList<ITechObjectsLink>>> FindAllLinksPaths(int objectId1, int objectId2, CancellationToken cancellationToken);

        /// <summary>
        /// Найти все объекты, которые входят в поддерево узла.
        /// </summary>
        /// <param name="techObject">Объект, по котормоу идет поиск.</param>
        /// <param name="cancellationToken">Токен отмены запроса.</param>
        /// <returns>>Информацию о связях.</returns>
        Task<IReadOnlyList<ITechObjectsLink>> GetAllRecursive(ITechObject techObject, CancellationToken cancellationToken);
    }
}
