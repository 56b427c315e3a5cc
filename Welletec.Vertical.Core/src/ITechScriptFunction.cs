using Welletec.Vertical.Core.DataModels;

namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Представляет пользовательскую функцию.
    /// </summary>
    public interface ITechScriptFunction
    {
        /// <summary>
        /// Владелец функций.
        /// </summary>
        object? Owner { get; }
        /// <summary>
        /// ID/
        /// </summary>
        int Id { get; }
        /// <summary>
        /// Тип данных возвращаемого значения.
        /// </summary>
        string ReturnType { get; }
        /// <summary>
        /// Имя.
        /// </summary>
        string Name { get; }
        /// <summary>
        /// Отображаемое имя.
        /// </summary>
        string DisplayName { get; }
        /// <summary>
        /// Описание.
        /// </summary>
        string? Description { get; }
        /// <summary>
        /// Аргументы функции.
        /// </summary>
        ITechEnumeration<ITechScriptFunctionArgument> Arguments { get; }
        /// <summary>
        /// Тело функции.
        /// </summary>
        string Body { get; }
        /// <summary>
        /// Сигнатура функции.
        /// </summary>
        string Signature { get; }

        /// <summary>
        /// This is data object converter method.
        /// </summary>
        TechScriptFunctionDto ToDto();
    }
}
