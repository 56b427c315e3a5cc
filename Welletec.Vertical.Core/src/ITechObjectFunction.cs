using System.Threading.Tasks;

namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Функция технологического объекта
    /// </summary>
    public interface ITechObjectFunction
    {
        /// <summary>
        /// Техноогический объект владелец
        /// </summary>
        ITechObject Object { get; }
        /// <summary>
        /// Функция, из которой была создана данная функция объекта
        /// </summary>
        ITechScriptFunction Function { get; }
        /// <summary>
        /// Функцию можно исполнить
        /// </summary>
        bool CanExecute { get; }
        /// <summary>
        /// Выполнить
        /// </summary>
        Task Execute();
    }
}
