using Welletec.Vertical.Core.DataModels;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Запись структуры технологической межобъектной связи
    /// </summary>
    public interface ITechObjectsLinkEntry
    {
        /// <summary>
        /// Межобъектная связь, в структуру которой входит данная запись
        /// </summary>
        ITechObjectsLink Link { get; }
        /// <summary>
        /// Идентификатор записи структуры
        /// </summary>
        int Id { get; }
        /// <summary>
        /// Тип записи структуры
        /// </summary>
        TechObjectsLinkEntryType Type { get; }
        /// <summary>
        /// GUID записи структуры. Идентификатор объекта источника записи
        /// </summary>
        Guid? Key { get; }
        /// <summary>
        /// GUID семейства записи структуры
        /// </summary>
        Guid? FamilyKey { get; }
        /// <summary>
        /// Ключ позиции в спецификации (CadKey)
        /// </summary>
        string CadKey { get; }
        /// <summary>
        /// Параметры размещения в спецификации (CadPlacement)
        /// </summary>
        string CadPlacement { get; }
        /// <summary>
        /// Минимальное количество
        /// </summary>
        double MinQuantity { get; }
        /// <summary>
        /// Максимальное количество
        /// </summary>
        double MaxQuantity { get; }
        /// <summary>
        /// Источник атрибутов
        /// </summary>
        ITechObjectsLinkEntryAttributesSource Attributes { get; }
        /// <summary>
        /// Изменяет свойства записи структуры межобъектной связи
        /// </summary>
        /// <param name="cadKey">Ключ позиции в спецификации (CadKey)</param>
        /// <param name="cadPlacement">Параметры размещения в спецификации (CadPlacement)</param>
        /// <param name="quantity">Количество</param>
        /// <param name="cancellationToken">Токен отмены</param>
        Task<bool> ChangeProperties(string cadKey, string cadPlacement, double? quantity, CancellationToken cancellationToken);
        /// <summary>
        /// Возвращает Dto-представление записи структуры межобъектной связи
        /// </summary>
        TechObjectsLinkEntryDto ToDto();
    }
}
