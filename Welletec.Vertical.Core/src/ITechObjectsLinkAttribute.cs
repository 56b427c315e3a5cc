using Welletec.ComplexValues;
using System.Threading;
using System.Threading.Tasks;

namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Атрибут межобъектной связи
    /// </summary>
    public interface ITechObjectsLinkAttribute
    {
        /// <summary>
        /// Идентификатор в базе данных
        /// </summary>
        int Id { get; }
        /// <summary>
        /// Связь, которой принадлежит данный атрибут
        /// </summary>
        ITechObjectsLink Link { get; }
        /// <summary>
        /// Атрибут типа межобъектной связи
        /// </summary>
        ITechObjectsTypesLinkAttribute ObjectsTypesLinkAttribute { get; }
        /// <summary>
        /// Значение
        /// </summary>
        ComplexValue Value { get; }
        /// <summary>
        /// Отображаемое значение
        /// </summary>
        string DisplayValue { get; }
        /// <summary>
        /// Уникальный внешний идентификатор атрибута (значащий атрибут)
        /// </summary>
        string ExternalId { get; }
        /// <summary>
        /// Атрибут доступен только для чтения
        /// </summary>
        bool IsReadOnly { get; }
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
        /// Возвращает dto-представление атрибута межобъектной связи
        /// </summary>
        TechObjectsLinkAttributeDto ToDto();
    }
}
