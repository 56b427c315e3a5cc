using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Технологический объект
    /// </summary>
    public interface ITechObject
    {
        /// <summary>
        /// Репозиторий данных
        /// </summary>
        ITechDataRepository Repository { get; }
        /// <summary>
        /// Тип технологического объекта
        /// </summary>
        ITechObjectType Type { get; }
        /// <summary>
        /// Идентификатор в базе данных
        /// </summary>
        int Id { get; }
        /// <summary>
        /// Отображаемое имя
        /// </summary>
        string DisplayName { get; }
        /// <summary>
        /// Системное имя
        /// </summary>
        string Name { get; }
        /// <summary>
        /// Текущее состояние
        /// </summary>
        ITechStateType State { get; }
        /// <summary>
        /// Уровень доступа для текущего пользователя к данному объекту
        /// </summary>
        TechObjectAccessLevel AccessLevel { get; }
        /// <summary>
        /// Идентификатор захвата объекта
        /// </summary>
        int CheckoutId { get; }
        /// <summary>
        /// Версия объекта
        /// </summary>
        string Version { get; }
        /// <summary>
        /// Внешний идентификатор
        /// </summary>
        string ExternalId { get; }
        /// <summary>
        /// Объект доступен только для чтения
        /// </summary>
        bool IsReadOnly { get; }
        /// <summary>
        /// Идентификатор семейства
        /// </summary>
        int FamilyId { get; }
        /// <summary>
        /// Идентификатор связи
        /// </summary>
        int? LinkId { get; }
        /// <summary>
        /// Источник данных атрибутов
        /// </summary>
        ITechObjectAttributesSource Attributes { get; }
        /// <summary>
        /// Источник данных связей
        /// </summary>
        ITechObjectLinksSource Links { get; }
        /// <summary>
        /// Источник данных функций
        /// </summary>
        ITechObjectFunctionSource Functions { get; }
        /// <summary>
        /// Источник данных файлов
        /// </summary>
        ITechObjectFilesSource Files { get; }
        /// <summary>
        /// Источник данных вторичных представлений
        /// </summary>
        ITechSecondaryViewsSource SecondaryViews { get; }
        /// <summary>
        /// Источник данных прав
        /// </summary>
        ITechObjectPermissionsSource Permissions { get; }
        /// <summary>
        /// Источник данных нумераторов
        /// </summary>
        ITechNumeratorSource Numerators { get; }
        /// <summary>
        /// Возвращает все состояния технологического объекта
        /// </summary>
        /// <param name="cancellationToken">Токен отмены</param>
        Task<IReadOnlyList<ITechStateType>> GetStates(CancellationToken cancellationToken);
        /// <summary>
        /// Возвращает другие версии технологического объекта
        /// </summary>
        /// <param name="cancellationToken">Токен отмены</param>
        Task<IReadOnlyList<ITechObject>> GetAllVersions(CancellationToken cancellationToken);
        /// <summary>
        /// Возвращает все родительские версии технологического объекта
        /// </summary>
        /// <param name="cancellationToken">Токен отмены</param>
        Task<IReadOnlyList<ITechObject>> GetAllParentVersions(CancellationToken cancellationToken);
        /// <summary>
        /// Возвращает родительскую версию объекта. Для не-версионного объекта возвращает null
        /// </summary>
        /// <param name="cancellationToken">Токен отмены</param>
        Task<ITechObject> GetParentVersion(CancellationToken cancellationToken);
        /// <summary>
        /// Возвращает информацию о технологическом объекте
        /// </summary>
        /// <param name="cancellationToken">Токен отмены</param>
        Task<ITechObjectInfo> GetInfo(CancellationToken cancellationToken);
        /// <summary>
        /// Изменяет имя объекта
        /// </summary>
        /// <param name="newName">Новое имя объекта</param>
        /// <param name="cancellationToken">Токен отмены</param>
        Task<bool> ChangeName(string newName, CancellationToken cancellationToken);
        /// <summary>
        /// Изменяет состояние объекта
        /// </summary>
        /// <param name="newState">Новое состояние</param>
        /// <param name="cancellationToken">Токен отмены</param>
        Task<bool> ChangeState(ITechStateType newState, CancellationToken cancellationToken);
        /// <summary>
        /// Возвращает dto-представление данного технологического объекта
        /// </summary>
        TechObjectDto ToDto();
        /// <summary>
        /// Использует скриптовую функцию toString для получения строкового представления технологического объекта
        /// </summary>
        Task<string> ToStringAsync();
        /// <summary>
        /// Использует скриптовую функцию toString для получения строкового представления технологического объекта
        /// </summary>
        /// <param name="format">Формат</param>
        Task<string> ToStringAsync(string format);
        /// <summary>
        /// Использует скриптовую функцию verify для проверки корректности установки объекта
        /// </summary>
        Task<List<TechVerificationMessage>> VerifyAsync();
        /// <summary>
        /// Проверяет, является ли технологический объект объектом указанного типа или любого типа-наследника
        /// </summary>
        /// <param name="typeName">Системное имя типа объекта</param>
        bool IsInstanceOf(string typeName);
        /// <summary>
        /// Проверяет, является ли технологический объект объектом указанного типа или любого типа-наследника
        /// </summary>
        /// <param name="type">Тип объекта</param>
        bool IsInstanceOf(ITechObjectType type);
        /// <summary>
        /// Проверяет, является ли технологический объект объектом любого из перечисленных типов или типов-наследников
        /// </summary>
        /// <param name="typeNames">Системные имена типов объекта</param>
        bool IsInstanceOfAny(IEnumerable<string> typeNames);
        /// <summary>
        /// Проверяет, является ли технологический объект объектом любого из перечисленных типов или типов-наследников
        /// </summary>
        /// <param name="types">Типей объекта</param>
        bool IsInstanceOfAny(IEnumerable<ITechObjectType> types);
        /// <summary>
        /// Создает новую версию объекта с увеличенным номером версии (действие создания подтверждается вызовом функции SaveChanges()) 
        /// </summary>
        /// <param name="versionSegmentIndexToIncrease">Сегмент версии, который необходимо увеличить
        /// При этом все последующие сегменты будут сброшены
        /// отсчет - segmentIndex: 0 - сегмент "N.", 1 - сегмент "N.N.", 2 - сегмент "N.N.N." </param>
        /// <param name="cancellationToken">Токен отмены</param>
        /// <returns>Созданную версию технологического объекта</returns>
        Task<ITechObject> CreateVersion(int versionSegmentIndexToIncrease, CancellationToken cancellationToken);
        /// <summary>
        /// Выполняет нумерацию всех дочерних объектов для которых указан нумератор
        /// </summary>
        /// <param name="filter">Имя фильтра (если указана пустая строка, то нумерация будет выполнена для всех дочерних объектов)</param>
        /// <param name="cancellationToken">Токен отмены</param>
        Task RenumerateChildren(string filter, CancellationToken cancellationToken);
    }
}
