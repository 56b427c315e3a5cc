using Welletec.Vertical.Core.DataModels;
using System.Collections.Generic;


namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Представляет интерфейс взаимодействия с описанием правил динамического отображения технологического процесса.
    /// </summary>
    public interface ITechDynamicRulesDescription
    {
        /// <summary>
        /// Получает признак того, что при динамическом отображении технологического процесса в конечном продукте используется данные конечного продукта.
        /// </summary>
        bool UseFinalProduct { get; }

        /// <summary>
        /// Получает список правил динамического отображения технологического процесса.
        /// </summary>
        IReadOnlyList<ITechDataDynamicModeRule> Rules { get; }

        /// <summary>
        /// Преобразует описание правил динамического отображения технологического процесса в его представление, используемое для передачи данных.
        /// </summary>
        /// <returns>Представление переносимых данных об описании правил динамического отображения технологического процесса.</returns>
        TechDataDynamicModeRulesDto ToDto();
    }
}
