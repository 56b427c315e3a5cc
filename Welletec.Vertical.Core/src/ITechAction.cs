using System;

namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Представляет интерфейс взаимодействия с действием над объектом.
    /// </summary>
    public interface ITechAction
    {
        /// <summary>
        /// Получает дату и время конца формирования действия или <see langword="null"/>, если дата не задана.
        /// </summary>
        DateTime? Date { get; }

        /// <summary>
        /// Получает отображаемое имя автора действия.
        /// </summary>
        string AuthorName { get; }

        /// <summary>
        /// Получает полное имя автора действия.
        /// </summary>
        string AuthorFullName { get; }

        /// <summary>
        /// Преобразует действие в его представление, используемое для передачи данных.
        /// </summary>
        /// <returns>Представление переносимых данных о действии.</returns>
        TechActionDto ToDto();
    }
}
