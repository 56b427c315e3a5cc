using System;
using System.Threading;
using System.Threading.Tasks;

namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Представляет интерфейс взаимодействия с активностью по модификации объекта БД ВЕРТИКАЛЬ 2021.
    /// </summary>
    public interface ITechCheckout
    {
        /// <summary>
        /// Получает идентификатор активности ВЕРТИКАЛЬ 2021.
        /// </summary>
        int Id { get; }

        /// <summary>
        /// Получает описание активности.
        /// </summary>
        string Description { get; }

        /// <summary>
        /// Получает дату создания активности.
        /// </summary>
        DateTime CreationDate { get; }

        /// <summary>
        /// Получает идентификатор объекта, который связан с данной активностью.
        /// </summary>
        int ObjectId { get; }

        /// <summary>
        /// Устанавливает подключение активности к её объекту по её идентификатору.
        /// </summary>
        /// <param name="cancellationToken">Токен отмены операции.</param>
        /// <returns>Асинхронная операция.</returns>
        /// <exception cref="OperationCanceledException">Операция была отменена.</exception>
        Task Connect(CancellationToken cancellationToken);

        /// <summary>
        /// Разрывает подключение активности к её объекту по её идентификатору.
        /// </summary>
        /// <param name="cancellationToken">Токен отмены операции.</param>
        /// <returns>Асинхронная операция.</returns>
        /// <exception cref="OperationCanceledException">Операция была отменена.</exception>
        Task Disconnect(CancellationToken cancellationToken);

        /// <summary>
        /// Сохраняет внесённые по данной активности изменения в нижележащий слой.
        /// </summary>
        /// <param name="cancellationToken">Токен отмены операции.</param>
        /// <returns>Асинхронная операция.</returns>
        /// <exception cref="OperationCanceledException">Операция была отменена.</exception>
        Task SaveChanges(CancellationToken cancellationToken);

        /// <summary>
        /// Применяет данную активность ВЕРТИКАЛЬ 2021. Будут созданы новые версии всех объектов внутри данной активности.
        /// </summary>
        /// <param name="cancellationToken">Токен отмены операции.</param>
        /// <returns>Асинхронная операция.</returns>
        /// <exception cref="OperationCanceledException">Операция была отменена.</exception>
        Task ApplyChanges(CancellationToken cancellationToken);

        /// <summary>
        /// Отменяет все изменения, внесённые в данную активность ВЕРТИКАЛЬ 2021.
        /// </summary>
        /// <param name="cancellationToken">Токен отмены операции.</param>
        /// <returns>Асинхронная операция.</returns>
        /// <exception cref="OperationCanceledException">Операция была отменена.</exception>
        Task RejectChanges(CancellationToken cancellationToken);

        /// <summary>
        /// Добавляет объект в данную активность.
        /// </summary>
        /// <param name="objectId">Идентификатор объекта, который требуется добавить в данную активность.</param>
        /// <param name="cancellationToken">Токен отмены операции.</param>
        /// <returns>Асинхронная операция.</returns>
        /// <exception cref="OperationCanceledException">Операция была отменена.</exception>
        Task AddObject(int objectId, CancellationToken cancellationToken);

        /// <summary>
        /// Задаёт новое имя данной активности ВЕРТИКАЛЬ 2021.
        /// </summary>
        /// <param name="name">Новое имя активности для установки.</param>
        /// <param name="cancellationToken">Токен отмены операции.</param>
        /// <returns>Асинхронная операция.</returns>
        /// <exception cref="OperationCanceledException">Операция была отменена.</exception>
        Task Rename(string name, CancellationToken cancellationToken);

        /// <summary>
        /// Преобразует активность ВЕРТИКАЛЬ 2021 в её представление, используемое для передачи данных.
        /// </summary>
        /// <returns>Представление переносимых данных об активности ВЕРТИКАЛЬ 2021.</returns>
        TechCheckoutDto ToDto();
    }
}
