using Welletec.Vertical.Core.DataModels;

namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Информация о технологическом объекте
    /// </summary>
    public interface ITechObjectInfo
    {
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
        /// Идентификатор текущего состояния
        /// </summary>
        int StateId { get; }
        /// <summary>
        /// Идентификатор типа объекта
        /// </summary>
        int TypeId { get; }
        /// <summary>
        /// Версия объекта (если тип объекта не имеет флага "Версионный", то будет пустой строкой)
        /// </summary>
        string Version { get; }
        /// <summary>
        /// Уровень доступа для текущего пользователя к данному объекту
        /// </summary>
        TechObjectAccessLevel AccessLevel { get; }
        /// <summary>
        /// Действие создания объекта
        /// </summary>
        ITechAction CreationAction { get; }
        /// <summary>
        /// Действие последнего изменения объекта
        /// </summary>
        ITechAction ModificationAction { get; }
        /// <summary>
        /// Действие захвата объекта
        /// </summary>
        ITechAction CheckoutAction { get; }
        /// <summary>
        /// Возвращает dto-представление информации о технологическом объекте
        /// </summary>
        TechObjectInfoDto ToDto();
    }
}
