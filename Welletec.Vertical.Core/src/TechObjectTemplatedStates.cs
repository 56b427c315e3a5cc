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
        STATE_UNDEF = Undefined,
        /// <summary>
        /// Оригинальный техпроцесс.
        /// </summary>
        Original = 0,
        None = Original, Default = Original, NotChanged = Original, NotTemplated = Original, STATE_ASSEMBLED = Original,
        /// <summary>
        /// Изменённый техпроцесс.
        /// </summary>
        Changed = 1,
        Different = Changed, ChangedVersion = Changed, TemplateVersion = Changed, VariativeChild = Changed,
        /// <summary>
        /// Новый техпроцесс.
        /// </summary>
        New = 2,
        Added = New, Inserted = New, ParentCreatedByVariativeChild = New,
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
        Deleted = Excluded, Removed = Excluded,
        // States that callers name and no member above means.
        Edited = 5, DifferentAndUnchanged = 6, Variating = 7, ImaginaryVariation = 8,
    }
}
