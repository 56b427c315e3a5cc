namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Представляет перечисление пользовательских функций.
    /// </summary>
    public interface ITechScriptFunctionEnumeration : ITechEnumeration<ITechScriptFunction>
    {
        /// <summary>
        /// Получить функцию по локальному идентификатору.
        /// </summary>
        /// <param name="id">Локальный идентификатор функции.</param>
        /// <returns>Функция.</returns>
        ITechScriptFunction GetById(int id);
        /// <summary>
        /// Получить функцию по имени.
        /// </summary>
        /// <param name="name">Имя функции.</param>
        /// <returns>Функция.</returns>
        ITechScriptFunction GetByName(string name);

        /// <summary>
        /// Проверить наличие функции с заданным именем.
        /// </summary>
        /// <param name="name">Имя функции.</param>
        /// <returns>Есть ли указанная функция.</returns>
        bool Contains(string name);
    }
}
