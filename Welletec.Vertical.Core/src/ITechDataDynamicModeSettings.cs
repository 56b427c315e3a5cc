using System.Collections.Generic;

namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Представляет интерфейс взаимодействия с настройками динамического отображения технологического процесса.
    /// </summary>
    public interface ITechDataDynamicModeSettings
    {
        /// <summary>
        /// Получает признак того, что динамическое отображение выключено.
        /// </summary>
        bool IsEmpty { get; }

        /// <summary>
        /// Получает идентификатор правила.
        /// </summary>
        int RuleId { get; }

        /// <summary>
        /// Получает коллекцию параметров правила динамического отображения технологического процесса.
        /// </summary>
        IReadOnlyList<ITechDataDynamicModeParameter> Parameters { get; }

        /// <summary>
        /// Получает идентификатор конечного продукта.
        /// </summary>
        int FinalProductId { get; }
    }
}
