using Welletec.Vertical.Core.DataModels;

namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Repository of report template entries, addressable by int Id, Guid Key or name.
    /// </summary>
    public interface ITechReportTemplatesRepository
    {
        /// <summary>
        /// Получить информацию о шаблоне по ID
        /// </summary>
        Task<ITechReportTemplatesRepositoryEntry?> GetById(int entryId, CancellationToken cancellationToken);
        /// <summary>
        /// Получить информацию о шаблоне по ключу
        /// </summary>
        Task<ITechReportTemplatesRepositoryEntry?> GetByKey(Guid entryKey, CancellationToken cancellationToken);
        /// <summary>
        /// The result is nullable, like GetById and GetByKey, so callers must check for null.
        /// </summary>
        Task<ITechReportTemplatesRepositoryEntry?> GetByName(string entryName, CancellationToken cancellationToken);
        /// <summary>
        /// Returns every entry. Use GetTemplatesPackageItems to get only the entries of one
        /// package.
        /// </summary>
        Task<IReadOnlyList<ITechReportTemplatesRepositoryEntry>> GetAll(CancellationToken cancellationToken);
        /// <summary>
        /// Получить содержимое документа для шаблона
        /// </summary>
        Task<byte[]?> GetDocument(int entryId, CancellationToken cancellationToken);
        /// <summary>
        /// Записать в шаблон документ отчета.
        /// </summary>
        /// <param name="template">Технический объект с шаблонами.</param>
        /// <param name="data">Данные документа.</param>
        /// <param name="cancellationToken">Токен отмены запроса.</param>
        Task SetDocument(ITechObject template, byte[] data, CancellationToken cancellationToken);
        /// <summary>
        /// Rewrites the entry of an existing template object from entryDto. Add creates a new entry
        /// and returns an int.
        /// </summary>
        Task Update(ITechObject template, TechReportTemplatesRepositoryEntryDto entryDto, CancellationToken cancellationToken);
        /// <summary>
        /// Создание нового шаблона в репозитории
        /// </summary>
        Task<int> Add(TechReportTemplatesRepositoryEntryDto entryDto,
            CancellationToken cancellationToken);
        /// <summary>
        /// Получить состав шаблонного пакета.
        /// </summary>
        /// <param name="templatesPackageId">Идентификатор пакета.</param>
        /// <param name="cancellationToken">Токен отмены запроса.</param>
        /// <returns>Состав пакета</returns>
        Task<IReadOnlyList<ITechReportTemplatesRepositoryEntry>> GetTemplatesPackageItems(int templatesPackageId, CancellationToken cancellationToken);
    }
}
