using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Представляет интерфейс взаимодействия с источником данных об активностях объектов ВЕРТИКАЛЬ 2021.
    /// </summary>
    public interface ITechCheckoutsSource
    {
        /// <summary>
        /// Создаёт новую активность в БД и связывает её с объектом.
        /// </summary>
        /// <param name="obj">Объект, для которого будет создана и привязана активность.</param>
        /// <param name="cancellationToken">Токен отмены операции.</param>
        /// <returns>Созданная активность.</returns>
        /// <exception cref="OperationCanceledException">Операция была отменена.</exception>
        Task<ITechCheckout> Create(ITechObject obj, CancellationToken cancellationToken);

        /// <summary>
        /// Создаёт новую пустую активность в БД.
        /// </summary>
        /// <param name="cancellationToken">Токен отмены операции.</param>
        /// <returns>Созданная активность.</returns>
        Task<ITechCheckout> Create(CancellationToken cancellationToken);

        /// <summary>
        /// Получает список всех активностей из БД.
        /// </summary>
        /// <param name="cancellationToken">Токен отмены операции.</param>
        /// <returns>Список всех активностей.</returns>
        /// <exception cref="OperationCanceledException">Операция была отменена.</exception>
        Task<IReadOnlyList<ITechCheckout>> GetAll(CancellationToken cancellationToken);

        /// <summary>
        /// Получает активность по её идентификатору из БД.
        /// </summary>
        /// <param name="id">Идентификатор активности, который необходимо получить из БД.</param>
        /// <param name="cancellationToken">Токен отмены операции.</param>
        /// <returns>Активность с заданным идентификатором.</returns>
        /// <exception cref="OperationCanceledException">Операция была отменена.</exception>
        Task<ITechCheckout> GetById(int id, CancellationToken cancellationToken);

        /// <summary>
        /// Получает идентификатор текущей активности.
        /// </summary>
        /// <param name="cancellationToken">Токен отмены операции.</param>
        /// <returns>Идентификатор текущей активности.</returns>
        /// <exception cref="OperationCanceledException">Операция была отменена.</exception>
        Task<string> GetCurrentId(CancellationToken cancellationToken);

        /// <summary>
        /// Разблокирует заблокированный объект.
        /// </summary>
        /// <param name="obj">Объект, который необходимо разблокировать.</param>
        /// <param name="cancellationToken">Токен отмены операции.</param>
        /// <returns>Асинхронная операция разблокировки объекта.</returns>
        /// <exception cref="OperationCanceledException">Операция была отменена.</exception>
        Task UnlockObject(ITechObject obj, CancellationToken cancellationToken);

        /// <summary>
        /// Получает активность для объекта с заданным идентификатором.
        /// </summary>
        /// <param name="objId">Идентификатор объекта для поиска.</param>
        /// <param name="cancellationToken">Токен отмены операции.</param>
        /// <returns>Активность, созданная для объекта с заданным идентификатором.</returns>
        Task<ITechCheckout> GetByObjectId(int objId, CancellationToken cancellationToken);
    }
}
