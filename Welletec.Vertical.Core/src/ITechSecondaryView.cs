using Welletec.Vertical.Core.DataModels;

namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Представляет документ вторичного отображения объекта
    /// </summary>
    public interface ITechSecondaryView
    {
        /// <summary>
        /// Техобъект этого документа.
        /// </summary>
        ITechObject Object { get; }
        /// <summary>
        /// Идентификатор документа.
        /// </summary>
        int Id { get; }
        /// <summary>
        /// Родительский документ, от которого сделали ревизию.
        /// Если равно null, д.б. равно Id.
        /// </summary>
        int? ParentId { get; }
        /// <summary>
        /// Номер ревизии.
        /// </summary>
        string Number { get; }
        /// <summary>
        /// Кто создал.
        /// </summary>
        int CreatorId { get; }
        /// <summary>
        /// Имя создателя.
        /// </summary>
        string CreatorName { get; }
        /// <summary>
        /// Дата создания.
        /// </summary>
        DateTimeOffset CreationDate { get; }
        /// <summary>
        /// Расширение файла, иллюстрирующего документ.
        /// </summary>
        string FileExtension { get; }
        /// <summary>
        /// Загружает из БД файл документа и возвращает его содержимое как массив байтов.
        /// </summary>
        /// <returns>Массив байтов, координалируемый файлу для документа.</returns>
        Task<byte[]> GetContent(CancellationToken cancellationToken);
        /// <summary>
        /// This is data object converter method.
        /// </summary>
        public TechSecondaryViewDto ToDto();
    }
}
