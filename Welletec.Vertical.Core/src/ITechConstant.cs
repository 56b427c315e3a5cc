using Welletec.Vertical.Core.DataModels;

namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Представляет интерфейс взаимодействия с константой ВЕРТИКАЛЬ 2021.
    /// </summary>
    public interface ITechConstant : ITechModelElement
    {
        /// <summary>
        /// Получает техническое имя группы констант.
        /// </summary>
        string GroupName { get; }

        /// <summary>
        /// Получает техническое имя константы.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Получает отображаемое имя константы.
        /// </summary>
        string DisplayName { get; }

        /// <summary>
        /// Получает описание константы.
        /// </summary>
        string Description { get; }
        
        /// <summary>
        /// Получает значение константы.
        /// </summary>
        string Value { get; }

        /// <summary>
        /// Преобразует константу в её представление, используемое для передачи данных.
        /// </summary>
        /// <returns>Представление переносимых данных о константе.</returns>
        TechConstantDto ToDto();
    }
}
