namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Интерфейс источника данных, который умеет получать и создавать технические объекты.
    /// </summary>
    public interface ITechObjectsSource
    {
        /// <summary>
        /// Получить техобъект по ибд.
        /// </summary>
        /// <param name="id">Ибд.</param>
        /// <param name="cancellationToken">Токен отмены запроса.</param>
        /// <returns>Техобъект.</returns>
        Task<ITechObject> GetById(int id, CancellationToken cancellationToken);
        /// <summary>
        /// Получить техобъекты по ибд.
        /// </summary>
        /// <param name="ids">Ибд.</param>
        /// <param name="cancellationToken">Токен отмены запроса.</param>
        /// <returns>Техобъекты.</returns>
        Task<IReadOnlyList<ITechObject>> GetByIds(IEnumerable<int> ids, CancellationToken cancellationToken);
        /// <summary>
        /// Получить список технических объектов требуемого типа.
        /// </summary>
        /// <param name="type">Тип технического объекта.</param>
        /// <param name="cancellationToken">Токен отмены запроса.</param>
        /// <returns>Список технических объектов.</returns>
        Task<IReadOnlyList<ITechObject>> GetAllByType(ITechObjectType type, CancellationToken cancellationToken);
        /// <summary>
        /// Получить список технических объектов требуемого типа, с отфильтрованными атрибутами.
        /// </summary>
        /// <param name="type">Тип технического объекта.</param>
        /// <param name="attributes">Атрибуты для фильтрации. Null и пустая строка для отмены поиска.</param>
        /// <param name="cancellationToken">Токен отмены запроса.</param>
        /// <returns>Список технических объектов.</returns>
        Task<IReadOnlyList<ITechObject>> GetAllByType(ITechObjectType type, IEnumerable<(string attributeName, string? attributeValue)> attributes, CancellationToken cancellationToken);
        /// <summary>
        /// Получить список технических объектов, имеющих один из указанных типов.
        /// </summary>
        /// <param name="types">Типы технического объекта.</param>
        /// <param name="name">Искомое имя. Null и пустая строка для отмены поиска.</param>
        /// <param name="cancellationToken">Токен отмены запроса.</param>
        /// <returns>Список технических объектов.</returns>
        Task<IReadOnlyList<ITechObject>> GetAllByTypes(IEnumerable<ITechObjectType> types, string? name, CancellationToken cancellationToken);
        /// <summary>
        /// Создать технический объект.
        /// </summary>
        /// <param name="type">Тип нового объекта.</param>
        /// <param name="name">Имя нового объекта.</param>
        /// <param name="cancellationToken">Токен отмены запроса.</param>
        /// <returns>Созданный технический объект.</returns>
        Task<ITechObject> Create(ITechObjectType type, string name, CancellationToken cancellationToken);
        /// <summary>
        /// Создать многотипный технический объект по выражениб типов.
        /// </summary>
        /// <param name="location">URL-адрес зеркала партнера, в который создается копия тех. объект.</param>
        /// <param name="typesIds">Выражение типов.</param>
        /// <param name="name">Имя нового объекта.</param>
        /// <param name="cancellationToken">Токен отмены запроса.</param>
        /// <returns>Созданный технический объект.</returns>
        Task<ITechObject> CreateFromPolynom(string location, IReadOnlyList<int> typesIds, string name, CancellationToken cancellationToken);
        /// <summary>
        /// Удалить объекты по ибд.
        /// </summary>
        /// <param name="ids">Ибд.</param>
        /// <param name="cancellationToken">Токен отмены запроса.</param>
        Task DeleteByIds(ICollection<int> ids, CancellationToken cancellationToken);
        /// <summary>
        /// Удалить объект связанный с указанной связью.
        /// </summary>
        /// <param name="link">Связь объекта.</param>
        /// <param name="recursive">Удалить рекурсивно.</param>
        /// <param name="cancellationToken">Токен отмены запроса.</param>
        /// <returns>Информация об удалении.</returns>
        Task<TechObjectDeleteResultDto> Delete(ITechObjectsLink link, bool recursive, CancellationToken cancellationToken);
        /// <summary>
        /// Удалить объект с указанным идентификатором.
        /// </summary>
        /// <param name="objId">ИД объекта.</param>
        /// <param name="recursive">Удалить рекурсивно.</param>
        /// <param name="cancellationToken">Токен отмены запроса.</param>
        /// <returns>Информация об удалении.</returns>
        Task<TechObjectDeleteResultDto> Delete(int objId, bool recursive, CancellationToken cancellationToken);
        /// <summary>
        /// Удалить объекты.
        /// </summary>
        /// <param name="links">Связи объектов.</param>
        /// <param name="recursive">Удалить рекурсивно.</param>
        /// <param name="cancellationToken">Токен отмены запроса.</param>
        /// <returns>Информации об удалении.</returns>
        Task<IReadOnlyCollection<TechObjectDeleteResultDto>> Delete(IReadOnlyCollection<ITechObjectsLink> links, bool recursive, CancellationToken cancellationToken);
        /// <summary>
        /// Проверить наличие объекта требуемого типа с указанным именем.
        /// </summary>
        /// <param name="type">Тип технического объекта.</param>
        /// <param name="name">Имя технического объекта.</param>
        /// <param name="cancellationToken">Токен отмены запроса.</param>
        /// <returns>Есть ли указанный объект.</returns>
        Task<bool> Exists(ITechObjectType type, string name, CancellationToken cancellationToken);
        /// <summary>
        /// Можно ли создавать объект указанного типа в текущем зеркале.
        /// </summary>
        /// <param name="type">Тип технического объекта.</param>
        /// <returns>Можно ли создавать.</returns>
        bool CanCreate(ITechObjectType type);
        /// <summary>
        /// Можно ли удалять техобъекты с таким типом
        /// </summary>
        bool CanDelete(ITechObject obj);
        /// <summary>
        /// Создать копию объекта и его поддерева.
        /// </summary>
        /// <param name="parent">Родительский объект.</param>
        /// <param name="prototypeLink">Связь объекта.</param>
        /// <param name="recursive">Выполнить рекурсивное копирование.</param>
        /// <param name="cancellationToken">Токен отмены запроса.</param>
        /// <returns>Результат создания копии.</returns>
        Task<TechObjectCopyResult> CreateCopy(ITechObject parent, ITechObjectsLink prototypeLink, bool recursive, CancellationToken cancellationToken);
        /// <summary>
        /// Создать новую версию тех. объекта.
        /// </summary>
        /// <param name="obj">Объект, для которого надо создать новый номер версии.</param>
        /// <param name="links">Список связей объекта.</param>
        /// <param name="versionSegmentIndexToIncrease">Индекс сегмента версии, который будет увеличен.</param>
        /// <param name="cancellationToken">Токен отмены запроса.</param>
        /// <returns>Результат создания новой версии тех. объекта.</returns>
        Task<TechObjectCreateVersionResult> CreateVersion(ITechObject obj, IReadOnlyList<ITechObjectsLink> links, int versionSegmentIndexToIncrease, CancellationToken cancellationToken);
        /// <summary>
        /// Получить коллекцию действий, которые можно проделать с объектом.
        /// </summary>
        /// <param name="objectsIds">Идентификаторы объектов для запроса.</param>
        /// <param name="cancellationToken">Токен отмены запроса.</param>
        /// <returns>Список возможных действий с объектом.</returns>
        Task<IReadOnlyCollection<TechObjectCreationActionInfoResult>> GetObjectsCreationActionInfo(IReadOnlyList<int> objectsIds, CancellationToken cancellationToken);
    }
}
