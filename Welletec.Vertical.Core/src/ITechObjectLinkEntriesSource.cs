using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Источник данных записей структуры технологической межобъектной связи
    /// </summary>
    public interface ITechObjectLinkEntriesSource
    {
        /// <summary>
        /// Возвращает все записи структуры межобъектной связи
        /// </summary>
        /// <param name="cancellationToken">Токен отмены</param>
        Task<IReadOnlyList<ITechObjectsLinkEntry>> GetAll(CancellationToken cancellationToken);
        /// <summary>
        /// Возвращает запись структуры межобъектной связи по идентификатору
        /// </summary>
        /// <param name="id">Идентификатор записи структуры межобъектной связи</param>
        /// <param name="cancellationToken">Токен отмены</param>
        Task<ITechObjectsLinkEntry> GetById(int id, CancellationToken cancellationToken);
        /// <summary>
        /// Возвращает записи структуры межобъектных связей с указанными идентификаторами
        /// </summary>
        /// <param name="ids">Список идентификаторов записей структуры межобъектной связи</param>
        /// <param name="cancellationToken">Токен отмены</param>
        Task<IReadOnlyList<ITechObjectsLinkEntry>> GetByIds(ICollection<int> ids, CancellationToken cancellationToken);
        /// <summary>
        /// Создает заданное количество пустых записей структуры межобъектной связи
        /// </summary>
        /// <param name="count">Количество создаваемых записей</param>
        /// <param name="cancellationToken">Токен отмены</param>
        Task<IReadOnlyList<ITechObjectsLinkEntry>> CreateEntries(int count, CancellationToken cancellationToken);
        /// <summary>
        /// Заимствует записи структуры указанной межобъектной связи для записей структуры указанной межобъектной
        /// </summary>
        /// <param name="targetEntries">Записи структуры межобъектной связи, для которой заимствовать данные</param>
        /// <param name="sourceLink">Межобъектная связь, записи структуры которой необходимо заимствовать</param>
        /// <param name="sourceEntries">Источники, которые необходимо заимствовать для указанных записей структуры. Для внутренних записей источником будет запись структуры, причем иерархия должна соблюдаться как для targetEntries</param>
        /// <param name="cancellationToken">Токен отмены</param>
        Task CreateEntriesBorrowing(IReadOnlyList<ITechObjectsLinkEntry> targetEntries, ITechObjectsLink sourceLink, IReadOnlyList<ITechObjectsLinkEntry> sourceEntries, CancellationToken cancellationToken);
        /// <summary>
        /// Удаляет записи структуры межобъектных связей
        /// </summary>
        /// <param name="ids">Идентификаторы записей структуры межобъектной связи</param>
        /// <param name="cancellationToken">Токен отмены</param>
        Task DeleteByIds(ICollection<int> ids, CancellationToken cancellationToken);
        /// <summary>
        /// Удаляет запись структуры межобъектной связи
        /// </summary>
        /// <param name="id">Идентификатор записи структуры межобъектной связи</param>
        /// <param name="cancellationToken">Токен отмены</param>
        Task DeleteById(int id, CancellationToken cancellationToken);
    }
}
