namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Тип техпроцесса относительно поддержки вариативности.
    /// </summary>
    public enum TechTemplatedType
    {
        /// <summary>
        /// Обычный техпроцесс.
        /// </summary>
        Normal = 0,
        /// <summary>
        /// Шаблонный прототипный техпроцесс.
        /// </summary>
        Template = 1,
        /// <summary>
        /// Вариативный техпроцесс без шаблона.
        /// </summary>
        Single = 2,
    }
}
