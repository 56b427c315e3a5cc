namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Представляет интерфейс взаимодействия с источником данных, использующимся для выбора подходящего взаимодействия с данными.
    /// </summary>
    public interface ITechDataContext
    {
        /// <summary>
        /// Получает текущий идентификатор активности ВЕРТИКАЛЬ 2021.
        /// </summary>
        int CheckoutId { get; }

        /// <summary>
        /// Получает идентификатор типа объекта ВЕРТИКАЛЬ 2021.
        /// </summary>
        int TypeId { get; }

        /// <summary>
        /// Получает идентификатор объекта ВЕРТИКАЛЬ 2021.
        /// </summary>
        int ObjectId { get; }

        /// <summary>
        /// Получает настройки динамического режима доступа к данным.
        /// </summary>
        ITechDataDynamicModeSettings DynamicModeSettings { get; }

        /// <summary>
        /// Получает информацию об имени пользователя и его уровне доступа.
        /// </summary>
        ITechUserInfo UserInfo { get; }
    }
}
