namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Представляет движок пользовательских функций.
    /// </summary>
    public interface ITechScriptEngine
    {
        /// <summary>
        /// Вызвать пользовательскую функцию.
        /// </summary>
        /// <param name="script">Скрипт.</param>
        /// <param name="args">Аргументы вызова.</param>
        Task<object?> Invoke(ITechScriptFunction script, params object[] args);
    }
}
