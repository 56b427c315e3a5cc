using Welletec.ComplexValues;
using System.Threading;
using System.Threading.Tasks;

namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Атрибут записи структуры межобъектной связи
    /// </summary>
    public interface ITechObjectsLinkEntryAttribute
    {
        /// <summary>
        /// Идентификатор записи атрибута
        /// </summary>
        int Id { get; }
        /// <summary>
        /// Запись структуры межобъектной связи
        /// </summary>
        ITechObjectsLinkEntry LinkEntry { get; }
        /// <summary>
        /// Атрибут межобъектной связи
        /// </summary>
        ITechObjectsTypesLinkAttribute ObjectsTypesLinkAttribute { get; }
        /// <summary>
        /// Значение атрибута
        /// </summary>
        ComplexValue Value { get; }
        /// <summary>
        /// Отображаемое значение 
        /// </summary>
        string DisplayValue { get; }
        /// <summary>
        /// Внешний идентификатор записи атрибута
        /// </summary>
        string ExternalId { get; }
        /// <summary>
        /// Задать значение атрибута
        /// </summary>
        /// <param name="value">Новое значение атрибута</param>
        /// <param name="cancellationToken">Токен отмены</param>
        Task SetValue(ComplexValue value, CancellationToken cancellationToken);
        /// <summary>
        /// Очистить значение атрибута
        /// </summary>
        /// <param name="cancellationToken">Токен отмены</param>
        Task ClearValue(CancellationToken cancellationToken);
        /// <summary>
        /// Возвращает Dto-представление атрибута записи структуры межобъектной связи
        /// </summary>
        TechObjectsLinkEntryAttributeDto ToDto();
    }
}
