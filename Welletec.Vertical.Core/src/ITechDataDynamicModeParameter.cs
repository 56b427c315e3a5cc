namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Представляет интерфейс взаимодействия с параметром динамического отображения технологического процесса.
    /// </summary>
    public interface ITechDataDynamicModeParameter
    {
        /// <summary>
        /// Получает идентификатор параметра динамического отображения технологического процесса.
        /// </summary>
        int Id { get; }

        /// <summary>
        /// Получает тип параметра динамического отображения технологического процесса.
        /// </summary>
        TechDataDynamicModeRuleParameterType Type { get; }

        /// <summary>
        /// Получает значение параметра динамического отображения технологического процесса.
        /// </summary>
        string Value { get; }

        /// <summary>
        /// Получает признак того, что параметр динамического отображения технологического процесса допускает любое значение.
        /// </summary>
        bool AllowAnyValue { get; }
    }
}
