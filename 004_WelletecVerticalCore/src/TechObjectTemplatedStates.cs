namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Состояние вариативного техпроцесса.
    /// </summary>
    public enum TechObjectTemplatedStates
    {
        /// <summary>
        /// Состояние неопределено.
        /// </summary>
        Undefined = -1,
        /// <summary>
        /// Оригинальный техпроцесс.
        /// </summary>
        Original = 0,
        /// <summary>
        /// Изменённый техпроцесс.
        /// </summary>
        Changed = 1,
        /// <summary>
        /// Новый техпроцесс.
        /// </summary>
        New = 2,
        /// <summary>
        /// Техпроцесс без прототипа.
        /// </summary>
        NoPrototype = 3,
        /// <summary>
        /// Исключённый техпроцесс.
        /// </summary>
        /// <remarks>
        /// Оригинальное содержимое техпроцесса остается.
        /// </remarks>
        Excluded = 4,
    }
}
