namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Представляет разрешения для принятия решения есть ли права у пользователя для доступа к определённому функционалу.
    /// </summary>
    public interface ITechPermissions
    {
        /// <summary>
        /// Есть ли права на редактирование.
        /// </summary>
        bool CanChange { get; }
        /// <summary>
        /// Есть ли права на создание.
        /// </summary>
        bool CanCreate { get; }
        /// <summary>
        /// Есть ли права на отображение.
        /// </summary>
        bool CanDisplay { get; }
        /// <summary>
        /// Есть ли права на выполнение.
        /// </summary>
        bool CanExecute { get; }
        /// <summary>
        /// Есть ли права на ручное изменение.
        /// </summary>
        bool CanManualChange { get; }
        /// <summary>
        /// Есть ли права на чтение.
        /// </summary>
        bool CanRead { get; }
        /// <summary>
        /// Есть ли права на удаление.
        /// </summary>
        bool CanRemove { get; }
        /// <summary>
        /// Полный доступ.
        /// </summary>
        bool AllAccess { get; }

        /// <summary>
        /// Очистить все права.
        /// </summary>
        void Clear();

        /// <summary>
        /// Установить права из значения.
        /// </summary>
        /// <param name="permissions">Битовая маска прав.</param>
        void Set(int permissions);
        /// <summary>
        /// Получить значение сущности прав в формате числа.
        /// </summary>
        int ToInt();
    }
}
