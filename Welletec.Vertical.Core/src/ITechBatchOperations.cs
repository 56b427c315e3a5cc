using Welletec.ComplexValues;
using Welletec.Vertical.Core.DataModels;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Представляет интерфейс взаимодействия со списком объектов и связей. Функциональность описанного подхода такая же, что и в 
    /// <see cref="ITechData"/>. Однако, расписанный интерфейс работает со списками объектов и связей.
    /// </summary>
    public interface ITechBatchOperations
    {
        /// <summary>
        /// Получает список уникальных дочерних объектов для объекта с ID = id, включая данные объекты, которые получают через ссылку.
        /// </summary>
        /// <param name="id">Id родительского объекта</param>
        /// <param name="isRecursive">Состав объекта разворачивается (true) / не разворачивается(false) 
        /// для получения дочерних ссылок от получаемых дочерних объектов.</param>
        /// <param name="cancellationToken">Токен отмены операции.</param>
        /// <returns>Список объектов.</returns>
        /// <exception cref="OperationCanceledException">Операция была отменена.</exception>
        Task<IReadOnlyList<ITechObject>> GetAllLinkedChildren(int id, bool isRecursive, CancellationToken cancellationToken);

        /// <summary>
        /// Получает список уникальных дочерних объектов для каждого объекта в диапазоне идентификаторов
        /// <paramref name="ids"/>, включая данные объекты, которые получают через ссылку.
        /// </summary>
        /// <param name="ids">Набор идентификаторов родительских объектов.</param>
        /// <param name="isRecursive">Состав объекта разворачивается (true) / не разворачивается (false) для получения дочерних
        /// ссылок от получаемых дочерних объектов.</param>
        /// <param name="cancellationToken">Токен отмены операции.</param>
        /// <returns>Список объектов.</returns>
        /// <exception cref="OperationCanceledException">Операция была отменена.</exception>
        Task<IReadOnlyList<ITechObject>> GetAllLinkedChildren(IEnumerable<int> ids, bool isRecursive, CancellationToken cancellationToken);

        /// <summary>
        /// Получает список уникальных дочерних объектов для объекта с ID = id, включая данные объекты, которые получают через ссылку.
        /// </summary>
        /// <param name="id">Id родительского объекта</param>
        /// <param name="isRecursive">Состав объекта разворачивается (true) / не разворачивается(false) 
        /// для получения дочерних ссылок от получаемых дочерних объектов.</param>
        /// <param name="type">Тип подлежащих выборке объектов.</param>
        /// <param name="cancellationToken">Токен отмены операции.</param>
        /// <returns>Список объектов.</returns>
        /// <exception cref="OperationCanceledException">Операция была отменена.</exception>
        Task<IReadOnlyList<ITechObject>> GetAllLinkedChildren(int id, bool isRecursive, ITechObjectType type, CancellationToken cancellationToken);

        /// <summary>
        /// Получает список уникальных дочерних объектов для каждого объекта в диапазоне идентификаторов
        /// <paramref name="ids"/>, включая данные объекты, которые получают через ссылку.
        /// </summary>
        /// <param name="ids">Набор идентификаторов родительских объектов.</param>
        /// <param name="isRecursive">Состав объекта разворачивается (true) / не разворачивается (false) для получения дочерних
        /// ссылок от получаемых дочерних объектов.</param>
        /// <param name="type">Тип подлежащих выборке объектов.</param>
        /// <param name="cancellationToken">Токен отмены операции.</param>
        /// <returns>Список объектов.</returns>
        /// <exception cref="OperationCanceledException">Операция была отменена.</exception>
        Task<IReadOnlyList<ITechObject>> GetAllLinkedChildren(IEnumerable<int> ids, bool isRecursive, ITechObjectType type, CancellationToken cancellationToken);

        /// <summary>
        /// Обновляет атрибуты для всех объектов, соответствующих управляемым атрибутам родительской связи.
        /// </summary>
        /// <param name="parentLink">Текущая связь, для которой необходимо обновить атрибуты.</param>
        /// <param name="cancellationToken">Токен отмены операции.</param>
        /// <returns>Асинхронная операция.</returns>
        Task UpdateControlledParameters(ITechObjectsLink parentLink, CancellationToken cancellationToken);

        /// <summary>
        /// Получает атрибуты указанных связей.
        /// </summary>
        /// <param name="links">Перечень связей.</param>
        /// <param name="attributeTypes">Перечень типов атрибутов.</param>
        /// <param name="cancellationToken">Токен отмены операции.</param>
        /// <returns>Атрибуты связи</returns>
        Task<IReadOnlyList<ITechObjectsLinkAttribute>> GetLinksAttributesValues 
            (IReadOnlyList<ITechObjectsLink> links, IReadOnlyList<ITechAttributeType>attributeTypes, CancellationToken cancellationToken);

        /// <summary>
        /// Получает атрибуты указанных связей.
        /// </summary>
        /// <param name="links">Перечень связей.</param>
        /// <param name="attributeType">Тип атрибута.</param>
        /// <param name="cancellationToken">Токен отмены операции.</param>
        /// <returns>Атрибуты связи</returns>
        Task<IReadOnlyList<ITechObjectsLinkAttribute>> GetLinksAttributesValues
            (IReadOnlyList<ITechObjectsLink> links, ITechAttributeType attributeType, CancellationToken cancellationToken);


        /// <summary>
        /// Получает атрибуты указанных объектов.
        /// </summary>
        /// <param name="objects">Перечень объектов.</param>
        /// <param name="attributeTypes">Перечень типов атрибутов.</param>
        /// <param name="cancellationToken">Токен отмены операции.</param>
        /// <returns>Атрибуты объектов.</returns>
        Task<IReadOnlyList<ITechObjectAttribute>> GetObjectsAttributesValues
            (IReadOnlyList<ITechObject> objects, IReadOnlyList<ITechAttributeType> attributeTypes, CancellationToken cancellationToken);

        /// <summary>
        /// Получает атрибуты указанных объектов.
        /// </summary>
        /// <param name="objects">Перечень объектов.</param>
        /// <param name="attributeType">Тип атрибута.</param>
        /// <param name="cancellationToken">Токен отмены операции.</param>
        /// <returns>Атрибуты объектов.</returns>
        Task<IReadOnlyList<ITechObjectAttribute>> GetObjectsAttributesValues
            (IReadOnlyList<ITechObject> objects, ITechAttributeType attributeType, CancellationToken cancellationToken);


        /// <summary>
        /// Перенумераровывает свзяи на основе соответствующих нумераторов, 
        /// если нумератор не указан для какой-либо связи, то у соответствующей связи будет 
        /// перенумеровано значение в голове. Для перенумеровки хвоста требуется указать нумератор.
        /// </summary>
        /// <param name="links">Связи, которые нужно перенумеровать.</param>
        /// <param name="numerators">Нумераторы. Порядок соответствует порядку связей.</param>
        /// <param name="cancellationToken">Токен операции отмены задачи.</param>
        /// <exception cref="OperationCanceledException">Операция была отменена.</exception>
        Task RenumerateLinks(IReadOnlyList<ITechObjectsLink> links, IReadOnlyList<ITechNumerator> numerators, CancellationToken cancellationToken);

        /// <summary>
        /// Фильтрует указанные связи спомощью указанного фильтра.
        /// </summary>
        /// <param name="links">Перечень объектов.</param>
        /// <param name="filters">Наборов фильров.</param>
        /// <returns>Список кортежей с отфильтрованными связями по набору фильтров.</returns>
        List<System.Tuple<ITechObjectsLink, string>> FilterLinks(IEnumerable<ITechObjectsLink> links, IEnumerable<string> filters);
        
        /// <summary>
        /// Сортирует переданные связи на основе их порядка из переданного словаря в позицию с более высоким порядком.
        /// </summary>
        /// <param name="links">Связи, которые нужно отсортировать.</param>
        /// <param name="filter">Фильтр, по которому фильтровались связи.</param>
        /// <param name="orderDict">Словарь с айди связей и их порядком, 
        /// по которому определяется, в какую позицию перемещать связь - она перемещается в позицию более высоким порядком.</param>
        /// <returns>Отсортированные связи.</returns>
        List<ITechObjectsLink> SortLinks(IReadOnlyList<ITechObjectsLink> links, string filter, Dictionary<int, int?> orderDict);

        /// <summary>
        /// Сортирует переданные связи на основе атрибута порядка из каждой связи в позицию с более высоким порядком.
        /// </summary>
        /// <param name="links">Связи, которые нужно отсортировать.</param>
        /// <param name="filter">Фильтр, по которому фильтровались связи.</param>
        /// <param name="cancellationToken">Токен отмены.</param>
        /// <returns>Отсортированные связи.</returns>
        Task<List<ITechObjectsLink>> SortLinks(IReadOnlyList<ITechObjectsLink> links, string filter, CancellationToken cancellationToken);

        /// <summary>
        /// Фильтрует переданные связи сопоставляя свойства 
        /// <see cref="ITechConfigurationLink.ConfigurationLinkStatus"/> и <see cref="ITechConfigurationLink.Variants"/> с 
        /// текущей конфигурацией, полученной из основного контекста <see cref="ITechData"/>.
        /// </summary>
        /// <param name="links">Связи, которые необходимо проверить на принадлежность к текущей конфигурации.</param>
        /// <param name="cancellationToken">Токен отмены.</param>
        /// <returns>Фильтрованный набор связей.</returns>
        Task<IReadOnlyList<ITechObjectsLink>> FilterLinksByCurrentConfiguration(IReadOnlyList<ITechObjectsLink> links, CancellationToken cancellationToken);


        /// <summary>
        /// Проверяет корректность иерархии связей: одна связь идет после другой.
        /// </summary>
        /// <param name="links">Перечень связей.</param>
        /// <param name="direct">Порядок перечисления: true - прямой, false - обратный</param>
        /// <returns><see langword="true"/>, если иерархия связей корректна; иначе <see langword="false"/>.</returns>
        bool IsHierarchyValid(IReadOnlyList<ITechObjectsLink> links, bool direct);

        /// <summary>
        /// Обновляет значения атрибутов связей.
        /// </summary>
        /// <param name="attributes">Кортеж: атрибут связи и новое значение.</param>
        /// <param name="cancellationToken">Токен отмены.</param>
        /// <returns>Асинхронная операция.</returns>
        Task UpdateLinksAttributes(IReadOnlyList<(ITechObjectsLinkAttribute attribute, ComplexValue value)> attributes, CancellationToken cancellationToken);

        /// <summary>
        /// Возвращает перечень экземпляров для переданных связей.
        /// </summary>
        /// <param name="links">Перечень связей.</param>
        /// <param name="entryType">Тип экземпляра для фильтрации.</param>
        /// <param name="cancellationToken">Токен отмены.</param>
        /// <returns>Перечень экземпляров, полученных для переданных связей.</returns>
        Task<IReadOnlyList<ITechObjectsLinkEntry>> GetAllLinksEntries(IReadOnlyList<ITechObjectsLink> links, TechObjectsLinkEntryType? entryType, CancellationToken cancellationToken);
    }
}
