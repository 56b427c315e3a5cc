using System.Threading;
using System.Threading.Tasks;

namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Представляет интерфейс взаимодействия с менеджером документации.
    /// </summary>
    public interface ITechDocumentationManager
    {
        /// <summary>
        /// Получает менеджер шаблонов отчётов.
        /// </summary>
        ITechReportTemplatesRepository TemplatesRepository { get; }

        /// <summary>
        /// Получает параметры пакета документации по умолчанию для указанного типа объекта.
        /// </summary>
        /// <param name="technologyType">Тип объекта, для которого необходимо получить параметры пакета документации по умолчанию.</param>
        /// <param name="cancellationToken">Токен отмены операции.</param>
        /// <returns>Параметры пакета документации по умолчанию для указанного типа объекта.</returns>
        /// <exception cref="OperationCanceledException">Операция была отменена.</exception>
        Task<ITechDocumentsPackageParameters> GetDefaultDocumentsPackageParameters(ITechObjectType technologyType, CancellationToken cancellationToken);

        /// <summary>
        /// Получает параметры пакета документации для указанного объекта.
        /// </summary>
        /// <param name="documentsPackage">Объект, представляющий собой пакет документации.</param>
        /// <param name="cancellationToken">Токен отмены операции.</param>
        /// <returns>Параметры пакета документации для указанного объекта.</returns>
        /// <exception cref="OperationCanceledException">Операция была отменена.</exception>
        Task<ITechDocumentsPackageParameters> GetDocumentsPackageParameters(ITechObject documentsPackage, CancellationToken cancellationToken);

        /// <summary>
        /// Обновляет параметры пакета документации для указанного объекта.
        /// </summary>
        /// <param name="documentsPackage">Объект, представляющий собой пакет документации.</param>
        /// <param name="parameters">Параметры для установки значения.</param>
        /// <param name="cancellationToken">Токен отмены операции.</param>
        /// <returns>Асинхронная операция.</returns>
        /// <exception cref="OperationCanceledException">Операция была отменена.</exception>
        Task UpdateDocumentsPackageParameters(ITechObject documentsPackage, TechDocumentsPackageParametersDto parameters, CancellationToken cancellationToken);
        /// <summary>
        /// Получает конфигурацию конструктора документации.
        /// </summary>
        /// <param name="cancellationToken">Токен отмены операции.</param>
        /// <returns>Конфигурация конструктора документации.</returns>
        /// <exception cref="OperationCanceledException">Операция была отменена.</exception>
        Task<string> GetReportBuilderConfiguration(CancellationToken cancellationToken);
        /// <summary>
        /// Устанавливает конфигурацию конструктора шаблонов отчётов.
        /// </summary>
        /// <param name="config">Конфигурация конструктора шаблонов отчётов.</param>
        /// <param name="cancellationToken">Токен отмены операции.</param>
        /// <returns>Асинхронная операция.</returns>
        /// <exception cref="OperationCanceledException">Операция была отменена.</exception>
        Task SetReportBuilderConfiguration(string config, CancellationToken cancellationToken);
    }
}
