using Welletec.Vertical.Core.DataModels;

namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Аргумент пользовательской функции.
    /// </summary>
    public interface ITechScriptFunctionArgument
    {
        /// <summary>
        /// Функция-владелец аргумента.
        /// </summary>
        ITechScriptFunction Function { get; }
        /// <summary>
        /// Имя типа данных аргумента.
        /// </summary>
        string TypeName { get; }
        /// <summary>
        /// Имя.
        /// </summary>
        string Name { get; }
        /// <summary>
        /// Является ли Null значением.
        /// </summary>
        bool IsNullable { get; }

        /// <summary>
        /// This is data object converter method.
        /// </summary>
        TechScriptFunctionArgumentDto ToDto();
    }
}
