using Welletec.Vertical.Core.DataModels;

namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Представляет интерфейс взаимодействия с типом маркера объекта ВЕРТИКАЛЬ 2021.
    /// </summary>
    public interface ITechMarkerType : ITechModelElement
    {
        /// <summary>
        /// Получает идентификатор типа маркера объекта.
        /// </summary>
        int Id { get; }

        /// <summary>
        /// Получает техническое имя типа маркера объекта.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Получает отображаемое имя типа маркера объекта.
        /// </summary>
        string DisplayName { get; }

        /// <summary>
        /// Получает описание типа маркера объекта.
        /// </summary>
        string Description { get; }

        /// <summary>
        /// Получает значение, определяющее, является ли тип маркера системным.
        /// </summary>
        bool IsSystem { get; }

        /// <summary>
        /// Получает тип значений маркера.
        /// </summary>
        TechMarkerValueType ValueType { get; }

        /// <summary>
        /// Преобразует тип маркера объекта в его представление, используемое для передачи данных.
        /// </summary>
        /// <returns>Представление переносимых данных о типе маркера объекта.</returns>
        TechMarkerTypeDto ToDto();
    }
}
