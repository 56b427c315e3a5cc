namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Представляет интерфейс взаимодействия с фабрикой источника данных.
    /// </summary>
    public interface ITechDataRepositoryFactory
    {
        /// <summary>
        /// Открывает новый источник данных.
        /// </summary>
        /// <param name="parameters">JSON строка с параметрами для подключения.</param>
        /// <returns>Источник данных, созданный с заданными параметрами.</returns>
        ITechDataRepository Open(string parameters);
    }
}
