using Welletec.Vertical.Core.DataModels;

namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Представляет интерфейс взаимодействия с правилом динамического отображения технологического процесса.
    /// </summary>
    public interface ITechDataDynamicModeRule
    {
        /// <summary>
        /// Получает идентификатор правила.
        /// </summary>
        int Id { get; }

        /// <summary>
        /// Получает имя правила.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Преобразует правило динамического отображения технологического процесса в его представление, используемое для передачи данных.
        /// </summary>
        /// <returns>Представление переносимых данных о правиле динамического отображения технологического процесса.</returns>
        TechDataDynamicModeRuleDto ToDto();

    }
}
