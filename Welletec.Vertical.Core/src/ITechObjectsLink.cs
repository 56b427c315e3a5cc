using Welletec.ComplexValues;
using Welletec.Vertical.Core.DataTransferObjects;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Межобъектная связь
    /// </summary>
    public interface ITechObjectsLink
    {
        /// <summary>
        /// Связь между типами объектов
        /// </summary>
        ITechObjectsTypesLink ObjectsTypesLink { get; }
        /// <summary>
        /// Идентификатор в базе данных 
        /// </summary>
        int Id { get; }
        /// <summary>
        /// Технологический объект от которого начинается данная межобъектная связь
        /// </summary>
        ITechObject Object1 { get; }
        /// <summary>
        /// Технологический объект, на который указывает данная межобъектная связь
        /// </summary>
        ITechObject Object2 { get; }
        /// <summary>
        /// Связь является внешней
        /// </summary>
        bool IsExternal { get; }
        /// <summary>
        /// Количество
        /// </summary>
        double? Quantity { get; }
        /// <summary>
        /// Источник атрибутов 
        /// </summary>
        ITechObjectsLinkAttributesSource Attributes { get; }
        /// <summary>
        /// Source of the link's structure entries. Entries can be read, created in a given count,
        /// borrowed from another link or deleted by id. Borrowing expects the source entries to
        /// follow the same hierarchy as the target entries, as the entries source describes.
        /// ChangeQuantity below changes how many entries the structure holds for the one-to-one
        /// entry type, and a maxValue of -1 means the number of entries is unbounded. ChangeOrder
        /// and SetOrder work on the link's position among all links and return the new order:
        /// ChangeOrder returns every affected link with its order, while SetOrder returns a
        /// nullable order. Quantity on the link is nullable, whereas each entry keeps its own
        /// MinQuantity and MaxQuantity as plain doubles, so a caller reading entry quantities never
        /// meets a null. Entry changes made through this source belong to this link only.
        /// </summary>
        ITechObjectLinkEntriesSource Entries { get; }
        /// <summary>
        /// Возвращает dto-представлениев межобъектной связи
        /// </summary>
        TechObjectsLinkDto ToDto();
        /// <summary>
        /// Проверяет, является ли технолоигческая межобъектная связь связью указанного типа или типа-наследника
        /// </summary>
        /// <param name="typeName">Системное имя типа связи</param>
        bool IsInstanceOf(string typeName);
        /// <summary>
        /// Проверяет, является ли технолоигческая межобъектная связь связью указанного типа или типа-наследника
        /// </summary>
        /// <param name="type">Тип связи</param>
        bool IsInstanceOf(ITechLinkType type);
        /// <summary>
        /// Проверяет, является ли технологическая межобъектная связь связью любого из перечисленных типов или типов-наследников
        /// </summary>
        /// <param name="typeNames">Системные имена типов связей</param>
        bool IsInstanceOfAny(IEnumerable<string> typeNames);
        /// <summary>
        /// Проверяет, является ли технологическая межобъектная связь связью любого из перечисленных типов или типов-наследников
        /// </summary>
        /// <param name="types">Типы связей</param>
        bool IsInstanceOfAny(IEnumerable<ITechLinkType> types);
        /// <summary>
        /// Копирует значения атрибутов из переданных объектов в текущий
        /// </summary>
        /// <param name="attributes">Атрибуты из которых необходимо скопировать значения</param>
        /// <param name="cancellationToken">Токен отмены</param>
        Task CopyAttributesValues(List<ITechObjectsLinkAttribute> attributes, CancellationToken cancellationToken);
        /// <summary>
        /// Проверяет, можно ли создать копию межобъектной связи с указанными точками начала и конца, указанного типа
        /// </summary>
        /// <param name="cancellationToken">Токен отмены</param>
        Task<bool> CanCreateCopy(CancellationToken cancellationToken);
        /// <summary>
        /// Изменяет порядок в зависимости от позиции в списке
        /// </summary>
        /// <param name="targetLinkId">Id целевой связи, замены внутри сиска</param>
        Task<IReadOnlyList<System.Tuple<ITechObjectsLink, int>>> ChangeOrder(int? targetLinkId, CancellationToken cancellationToken);
        /// <summary>
        /// Устанавливает порядок у связи 
        /// </summary>
        /// <param name="order">Порядок в списке всех связей</param>
        /// <param name="cancellationToken">Токен отмены</param>
        Task<int?> SetOrder(int? order, CancellationToken cancellationToken);
        /// <summary>
        /// Изменяет количество записей связанной структуры с типом записи: взаимно однозначное.
        /// Если maxValue = -1 - неограниченное количество записей.
        /// </summary>
        /// <param name="minValue">Минимальное значение количества записей структуры</param>
        /// <param name="maxValue">Максимальное значение количества записей структуры</param>
        Task ChangeQuantity(int minValue, int maxValue, CancellationToken cancellationToken);
    }
}
