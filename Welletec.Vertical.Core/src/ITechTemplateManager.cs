using Welletec.Vertical.Core.DataModels;

namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Менеджер шаблонов.
    /// </summary>
    public interface ITechTemplateManager
    {
        /// <summary>
        /// Проверяется наличие нового техобъекта-версии. В данных присылается тип техпроцесса.
        /// Если он не подходит, то создание новой версии может быть недопустимым действием.
        /// </summary>
        /// <param name="technology">Техпроцесс.</param>
        /// <param name="cancellationToken">Токен отмены запроса.</param>
        /// <returns>Тип техпроцесса относительно вариативности.</returns>
        Task<TechTemplatedType> GetTechnologyTemplatedType(ITechObject technology, CancellationToken cancellationToken);

        /// <summary>
        /// Получить состояние техобъекта относительно вариативности.
        /// </summary>
        /// <param name="link">Связь техобъекта.</param>
        /// <param name="cancellationToken">Токен отмены запроса.</param>
        /// <returns>Состояние объекта относительно прототипного ТП.</returns>
        Task<TechObjectTemplatedStates> GetObjectTemplatedState(ITechObjectsLink link, CancellationToken cancellationToken);

        /// <summary>
        /// Получить список с типами техпроцессов для списка.
        /// </summary>
        /// <param name="technologies">Список техпроцессов.</param>
        /// <param name="cancellationToken">Токен отмены запроса.</param>
        /// <returns>Состояние объекта относительно прототипного ТП.</returns>
        Task<List<TechTemplatedType>> GetTechnologiesTemplatedTypes(List<ITechObject> technologies, CancellationToken cancellationToken);

        /// <summary>
        /// Получить список с состояниями объектов для списка.
        /// </summary>
        /// <param name="links">Список связей техобъекта.</param>
        /// <param name="cancellationToken">Токен отмены запроса.</param>
        /// <returns>Состояние объекта относительно прототипного ТП.</returns>
        Task<Dictionary<int, TechObjectTemplatedStates>> GetObjectsTemplatedStates(List<ITechObjectsLink> links, CancellationToken cancellationToken);

        /// <summary>
        /// Получить техобъекты, несоответствующие прототипному техпроцессу.
        /// </summary>
        /// <param name="originalObj">Техобъект прототипного техпроцесса.</param>
        /// <param name="cancellationToken">Токен отмены запроса.</param>
        /// <returns>Техобъекты, несоответствующие прототипному техпроцессу.</returns>
        Task<IReadOnlyList<ITechObject>> GetChangedObjects(ITechObject originalObj, CancellationToken cancellationToken);

        /// <summary>
        /// Получить прототипный техпроцесс.
        /// </summary>
        /// <param name="variativeTechnology">Вар. техпроцесс.</param>
        /// <param name="cancellationToken">Токен отмены запроса.</param>
        /// <returns>Прототипный техпроцесс.</returns>
        Task<ITechObject> GetPrototypeTechnology(ITechObject variativeTechnology, CancellationToken cancellationToken);

        /// <summary>
        /// Получить вариативные техпроцессы для прототипного техпроцесса.
        /// </summary>
        /// <param name="prototypeTechnology">Прототипный техпроцесс.</param>
        /// <param name="cancellationToken">Токен отмены запроса.</param>
        /// <returns>Вариативные техпроцессы.</returns>
        Task<IReadOnlyList<ITechObject>> GetVariativeTechnologies(ITechObject prototypeTechnology, CancellationToken cancellationToken);

        /// <summary>
        /// Проверить наличие вариативных техпроцессов для прототипного техпроцесса.
        /// </summary>
        /// <param name="prototypeTechnology">Прототипный техпроцесс.</param>
        /// <param name="cancellationToken">Токен отмены запроса.</param>
        /// <returns>Есть ли варианты.</returns>
        Task<bool> HasVariativeTechnologies(ITechObject prototypeTechnology, CancellationToken cancellationToken);

        /// <summary>
        /// Получить прототипный объект по вариативному объекту.
        /// </summary>
        /// <param name="variativeObj">Вариативный объект.</param>
        /// <param name="cancellationToken">Токен отмены запроса.</param>
        /// <returns>Прототипный объект.</returns>
        Task<ITechObject> GetOriginalObject(ITechObject variativeObj, CancellationToken cancellationToken);

        /// <summary>
        /// Получить прототипный объект по вариативным объектам.
        /// </summary>
        /// <param name="cancellationToken">Токен отмены запроса.</param>
        /// <returns>Прототипный объект.</returns>
        Task<Dictionary<int, ITechObject>> GetOriginalObjects(IReadOnlyList<ITechObject> variativeObjects, CancellationToken cancellationToken);

        /// <summary>
        /// Метод создает сразу две связи между прототипным техпроцессом варианта и спроектированной ДСЕ.
        /// Это обусловлено особенностями вариативности.
        /// После выполнения витки в вариативном техпроцессе разрывают полную связность при разрыве соответствующей витки
        /// в прототипном ТП.
        /// Если добавляемое изделие будет вариативным, т.е. при создании связи содержимое вариативного ТП изменится.
        /// </summary>
        /// <param name="prototypeTechnology">прототипный техпроцесс.</param>
        /// <param name="dse">Спроектированная ДСЕ</param>
        /// <param name="cancellationToken">Токен отмены запроса.</param>
        Task<ITechObject> CreateVariativeTechnology(ITechObject prototypeTechnology, ITechObject dse, CancellationToken cancellationToken);

        /// <summary>
        /// Метод для изменения прототипного объекта.
        /// Подразумевается что это операция позволит применить свойства выбранного
        /// объекта для вариативного тп так, чтобы всё сработало.
        /// Метод будет срабатывать в случае если объект обладает атрибутом "разделить",
        /// в другом случае метод будет возвращать ошибку.
        /// </summary>
        /// <param name="link">Данные объекта, полученные в методе GetObjectLink.</param>
        /// <param name="variativeTechnologyId">Вар. техпроцесса.</param>
        /// <param name="cancellationToken">Токен отмены запроса.</param>
        Task<ITechObjectsLink> ChangeObjectInVariativeTechnology(ITechObjectsLink link, int variativeTechnologyId, CancellationToken cancellationToken);

        /// <summary>
        /// Исключает объект в вариативном ТП из состава полного варианта.
        /// </summary>
        /// <param name="link">Исключаемая связь объекта.</param>
        /// <param name="variativeTechnologyId">Идентификатор варианта техпроцесса.</param>
        /// <param name="cancellationToken">Токен отмены запроса.</param>
        Task ExcludeObjectInVariativeTechnology(ITechObjectsLink link, int variativeTechnologyId, CancellationToken cancellationToken);

        /// <summary>
        /// Возвращает объект вариативного ТП в состав полного варианта, обозначенного родительским объектом link.
        /// </summary>
        /// <param name="link">Возвращаемая связь объекта.</param>
        /// <param name="variativeTechnology">В какое ТП добавить связь.</param>
        /// <param name="cancellationToken">Токен отмены запроса.</param>
        Task<ITechObjectsLink> RestoreObjectInVariativeTechnology(ITechObjectsLink link, ITechObject variativeTechnology, CancellationToken cancellationToken);

        /// <summary>
        /// Создает дочерний объект, с привязкой к вариативному техпроцессу, при необходимости вариативный ТП будет создан.
        /// </summary>
        /// <param name="technology">Техпроцесс.</param>
        /// <param name="parent">Родительский объект.</param>
        /// <param name="child">Дочерний объект.</param>
        /// <param name="linkType">Тип связи.</param>
        /// <param name="cancellationToken">Токен отмены запроса.</param>
        /// <returns>Созданная копия связки рутовый-child</returns>
        Task<TechObjectsLinkTemplatedCreationResult> AddChildObject(ITechObject technology, ITechObject parent, ITechObject child, ITechLinkType linkType, CancellationToken cancellationToken);

        /// <summary>
        /// Создать копию объекта и его поддерева, с привязкой к вариативному техпроцессу, при необходимости вариативный ТП будет создан.
        /// </summary>
        /// <param name="technology">Техпроцесс.</param>
        /// <param name="parent">Родительский объект.</param>
        /// <param name="prototypeLink">Связь объекта.</param>
        /// <param name="cancellationToken">Токен отмены запроса.</param>
        /// <returns>Результат создания копии.</returns>
        Task<TechObjectTemplatedCopyResult> CreateCopy(ITechObject technology, ITechObject parent, ITechObjectsLink prototypeLink, CancellationToken cancellationToken);

        /// <summary>
        /// Создать новую версию тех. объекта.
        /// </summary>
        /// <param name="technology">Техпроцесс.</param>
        /// <param name="templatedType">Тип техпроцесса.</param>
        /// <param name="obj">Копируемый объект.</param>
        /// <param name="parentLink">Связь копируемого объекта.</param>
        /// <param name="links">Список связей объекта.</param>
        /// <param name="versionSegmentIndexToIncrease">Индекс сегмента версии, который будет увеличен.</param>
        /// <param name="cancellationToken">Токен отмены запроса.</param>
        /// <returns>Результат создания новой версии тех. объекта.</returns>
        Task<TechObjectCreateVersionResult> CreateVersion(ITechObject technology, TechTemplatedType templatedType, ITechObject obj, ITechObjectsLink parentLink, IReadOnlyList<ITechObjectsLink> links, int versionSegmentIndexToIncrease, CancellationToken cancellationToken);

        /// <summary>
        /// Создать связь между объектами, с привязкой к вариативному техпроцессу, при необходимости вариативный ТП будет создан.
        /// </summary>
        /// <param name="technology">Техпроцесс.</param>
        /// <param name="object1">Родительский объект.</param>
        /// <param name="object2">Дочерний объект.</param>
        /// <param name="linkType">Тип связи.</param>
        /// <param name="copyLink">Копируемая связь.</param>
        /// <param name="cancellationToken">Токен отмены запроса.</param>
        /// <returns>Созданная связь между указанными объектами.</returns>
        Task<TechObjectsLinkTemplatedCreationResult> CreateLink(ITechObject technology, ITechObject object1, ITechObject object2, ITechLinkType linkType, ITechObjectsLink copyLink, CancellationToken cancellationToken);

        /// <summary>
        /// Удалить объект с указанной связью.
        /// </summary>
        /// <param name="link">Связь объекта.</param>
        /// <param name="cancellationToken">Токен отмены запроса.</param>
        /// <returns>Информация об удалении.</returns>
        Task<TechObjectDeleteResultDto> DeleteObjectFromPrototypeTechnology(ITechObjectsLink link, CancellationToken cancellationToken);

        /// <summary>
        /// Получить вариативные данные для техобъекта.
        /// </summary>
        /// <param name="ids">Ид объектов.</param>
        /// <param name="cancellationToken">Токен отмены запроса.</param>
        /// <returns>Вариативные данные объектов, связанных со связками.</returns>
        Task<IReadOnlyList<ITechObjectVariativeData>> GetObjectsVariativeData(ICollection<int> ids, CancellationToken cancellationToken);

        /// <summary>
        /// Получить ИД внешних связок, по которым может осуществляться поиск технологий, ссылающихся внешним объектом.
        /// </summary>
        /// <param name="originalLink">Прототипная связка, для изменения</param>
        /// <param name="cancellationToken">Токен отмены запроса.</param>
        /// <returns>Массив ИД связок, по которым осуществляется поиск.</returns>
        Task<IReadOnlyList<int>> GetChangedExternalObjectsLinksId(ITechObjectsLink originalLink, CancellationToken cancellationToken);

        /// <summary>
        /// Изменить последовательность связок.
        /// </summary>
        /// <param name="link">Связка, которую нужно переместить.</param>
        /// <param name="targetLinkId">Целевая связка, выше которой нужно переместить.</param>
        /// <param name="technologyType">Тип техпроцесса.</param>
        /// <param name="cancellationToken">Токен отмены запроса.</param>
        /// <returns>Идентификаторы и последовательности связей.</returns>
        Task<IReadOnlyList<Tuple<ITechObjectsLink, int>>> ChangeLinkOrder(ITechObjectsLink link, int? targetLinkId, TechTemplatedType technologyType, CancellationToken cancellationToken);

        /// <summary>
        /// Получить список состояний объекта относительно вариативности по вариантам
        /// </summary>
        /// <param name="link">Ссылка на объект для определения состояния</param>
        /// <param name="variantsIds">Варианты для определения состояния</param>
        Task<List<TechObjectStatesByVariantsDto>> GetObjectTemplatedStatesByVariants(
             ITechObjectsLink link
            ,IReadOnlyList<int> variantsIds
            ,CancellationToken cancellationToken);
        /// <summary>
        /// Перенумеровать дочерние сборочные единицы.
        /// </summary>
        /// <param name="prototypeParent">Родительский объект прототипного техпроцесса.</param>
        /// <param name="prototypeLink">Перенумеровываемая связь в прототипном техпроцессе.</param>
        /// <param name="variativeLinks">Вариативные связки техпроцессов.</param>
        /// <param name="filter">Фильтр для атрибута "Обозначение"</param>
        /// <param name="cancellationToken">Токен отмены запроса.</param>
        /// <remarks>
        /// Метод предназначен для перенумерации элементов внутри уже созданного объекта,
        /// перенумерации субсборок для выбора затем этой субсборки в вариативном техпроцессе.
        /// </remarks>
        Task RenumerateLink(ITechObject prototypeParent, ITechObjectsLink prototypeLink, List<ITechObjectsLink> variativeLinks, string? filter, CancellationToken cancellationToken);

    }
}
