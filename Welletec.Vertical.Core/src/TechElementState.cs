namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Состояние элемента объекта.
    /// </summary>
    public enum TechElementState
    {
        /// <summary>
        /// Состояние не определено.
        /// </summary>
        Normal = 0,
        /// <summary>
        /// Состояние "Создан."
        /// </summary>
        New = 1,
        /// <summary>
        /// Состояние "Изменен".
        /// </summary>
        Changed = 2,
        /// <summary>
        /// Состояние "Удален"
        /// </summary>
        Destroyed = 3,
    }
}
