namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Типы сообщений верификации объекта.
    /// </summary>
    public enum TechVerificationMessageType
    {
        /// <summary>
        /// Информация.
        /// </summary>
        Information = 0,
        /// <summary>
        /// Предупреждение.
        /// </summary>
        Warning = 1,
        /// <summary>
        /// Ошибка.
        /// </summary>
        Error = 2,
        /// <summary>
        /// Подсказка.
        /// </summary>
        Recomendation = 3,
    }
}
