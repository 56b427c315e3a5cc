using Welletec.Vertical.Core.DataModels;
using System.Collections.Generic;

namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Представляет интерфейс взаимодействия с ограничениями на значения атрибута объекта.
    /// </summary>
    public interface ITechAttributeRestrictions
    {
        /// <summary>
        /// Получает значение атрибута по умолчанию.
        /// </summary>
        string DefaultValue { get; }

        /// <summary>
        /// Получает строку с допустимыми значениями атрибута.
        /// </summary>
        /// <remarks>
        /// Строка формируется с использованием разделителей <see cref="Constants.ALLOWABLEVALUES_DELIMETER_RANGES"/>,
        /// <see cref="Constants.ALLOWABLEVALUES_DELIMETER_VALUES"/> и <see cref="Constants.ALLOWABLEVALUES_DELIMETER_VALUESMULT"/>.
        /// </remarks>
        string AllowableValues { get; }

        /// <summary>
        /// Получает значение, определяющее, будет ли значения атрибута контролироваться на соответствие указанным ограничениям.
        /// </summary>
        bool IsStrong { get; }

        /// <summary>
        /// Получает список ед. измерения, допустимых для атрибута.
        /// </summary>
        List<string> MeasurementUnits { get; }

        /// <summary>
        /// Преобразует ограничения на значения атрибута объекта в их представление, используемое для передачи данных.
        /// </summary>
        /// <returns>Представление переносимых данных об ограничениях на значения атрибута объекта.</returns>
        TechAttributeRestrictionsDto ToDto();
    }
}
