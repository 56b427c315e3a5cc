using Welletec.Vertical.Core.DataModels;

namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Состояние типа технологического объекта
    /// </summary>
    public interface ITechObjectTypeState : ITechModelElement
    {
        /// <summary>
        /// Идентификатор в базе данных
        /// </summary>
        int Id { get; }
        /// <summary>
        /// Тип технологического объекта
        /// </summary>
        ITechObjectType ObjectType { get; }
        /// <summary>
        /// Тип состояния
        /// </summary>
        ITechStateType StateType { get; }
        /// <summary>
        /// Перечисление произвольных прав
        /// </summary>
        ITechPermissionsSet Permissions { get; }
        /// <summary>
        /// Возвращает dto-представление состояния типа технологического объекта
        /// </summary>
        TechObjectTypeStateDto ToDto();
    }
}
