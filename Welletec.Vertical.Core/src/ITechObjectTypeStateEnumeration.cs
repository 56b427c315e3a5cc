namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Перечисление состояний типа технологического объекта
    /// </summary>
    public interface ITechObjectTypeStateEnumeration : ITechEnumeration<ITechObjectTypeState>
    {
        /// <summary>
        /// Возвращает состояние типа объекта по его идентификатору
        /// </summary>
        /// <param name="id">Идентификатор</param>
        ITechObjectTypeState GetById(int id);
        /// <summary>
        /// Проверяет есть ли в перечислении состояние для данного типа объекта с данным типом состояния
        /// </summary>
        /// <param name="objectTypeId">Идентификатор типа объекта</param>
        /// <param name="stateTypeId">Идентификатор состояния</param>
        bool Contains(int objectTypeId, int stateTypeId);
        /// <summary>
        /// Проверяет есть ли в перечислении состояние для данного типа объекта с данным типом состояния
        /// </summary>
        /// <param name="objectType">Тип технологического объекта</param>
        /// <param name="stateType">Тип состояния</param>
        bool Contains(ITechObjectType objectType, ITechStateType stateType);
        /// <summary>
        /// Находит состояния типа объекта по типу типу состояния
        /// </summary>
        /// <param name="objectTypeId">Идентификатор типа объекта</param>
        /// <param name="stateTypeId">Идентификатор состояния</param>
        ITechObjectTypeStateEnumeration Find(int objectTypeId, int stateTypeId);
        /// <summary>
        /// Находит состояния типа объекта по типу типу состояния
        /// </summary>
        /// <param name="objectType">Тип технологического объекта</param>
        /// <param name="stateType">Тип состояния</param>
        ITechObjectTypeStateEnumeration Find(ITechObjectType objectType, ITechStateType stateType);
    }
}
