using System.Collections.Generic;

namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Источник данных функций технологического объекта
    /// </summary>
    public interface ITechObjectFunctionSource
    {
        /// <summary>
        /// Возвращает все функции технологического объекта
        /// </summary>
        IReadOnlyList<ITechObjectFunction> GetAll();
        /// <summary>
        /// Возвращает функцию технологического объекта по системному имени
        /// </summary>
        /// <param name="name">Системное имя функции</param>
        ITechObjectFunction GetByName(string name);
    }
}
