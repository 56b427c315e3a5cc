namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Представляет источник данных для получения вторичных отображениях.
    /// </summary>
    public interface ITechSecondaryViewsSource
    {
        /// <summary>
        /// Получить вторичное отображения.
        /// </summary>
        /// <param name="id">ID вторичного отображения.</param>
        /// <returns>Вторичное отображение.</returns>
        Task<ITechSecondaryView?> GetById(int id, CancellationToken cancellationToken);
        /// <summary>
        /// Returns every secondary view. Unlike GetById, the list elements are not nullable by
        /// contract.
        /// </summary>
        Task<IReadOnlyList<ITechSecondaryView>> GetAll(CancellationToken cancellationToken);

        /// <summary>
        /// Сохраняет новое вторичное отображение.
        /// </summary>
        /// <returns>ID созданного вторичного отображения.</returns>
        Task<int> Save(string fileName, byte[] content, CancellationToken cancellationToken);
    }
}
