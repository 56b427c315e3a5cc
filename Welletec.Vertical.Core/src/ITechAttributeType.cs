using Welletec.ComplexValues;
using Welletec.Vertical.Core.DataModels;

namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Представляет интерфейс взаимодействия с типом атрибута объекта ВЕРТИКАЛЬ 2021.
    /// </summary>
    public interface ITechAttributeType : ITechModelElement
    {
        /// <summary>
        /// Получает идентификатор типа атрибута объекта.
        /// </summary>
        int Id { get; }

        /// <summary>
        /// Получает внешний идентификатор типа атрибута объекта.
        /// </summary>
        int ExternalId { get; }

        /// <summary>
        /// Получает техническое имя типа атрибута объекта.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Получает отображаемое имя типа атрибута объекта.
        /// </summary>
        string DisplayName { get; }

        /// <summary>
        /// Получает описание типа атрибута объекта.
        /// </summary>
        string Description { get; }

        /// <summary>
        /// Получает тип значений атрибута.
        /// </summary>
        ComplexValueType ValueType { get; }

        /// <summary>
        /// Получает значение, определяющее, является ли тип атрибута системным.
        /// </summary>
        bool IsSystem { get; }

        /// <summary>
        /// Получает ограничения на значения атрибута.
        /// </summary>
        ITechAttributeRestrictions Restrictions { get; }

        /// <summary>
        /// Преобразует тип атрибута объекта в его представление, используемое для передачи данных.
        /// </summary>
        /// <returns>Представление переносимых данных о типе атрибута объекта.</returns>
        TechAttributeTypeDto ToDto();

    }
}
