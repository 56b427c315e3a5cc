using Welletec.Vertical.Core.DataModels;
using System;
using System.Collections.Generic;

namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Технологическая модель
    /// </summary>
    public interface ITechModel
    {
        /// <summary>
        /// Информация о версии
        /// </summary>
        TechVersionInfo Version { get; }
        /// <summary>
        /// Перечисление атрибутов
        /// </summary>
        ITechAttributeTypeEnumeration AttributesTypes { get; }
        /// <summary>
        /// Перечисление типов технологических объектов
        /// </summary>
        ITechObjectTypeEnumeration ObjectsTypes { get; }
        /// <summary>
        /// Перечисление типов межобъектных связей
        /// </summary>
        ITechLinkTypeEnumeration LinksTypes { get; }
        /// <summary>
        /// Перечисление типов межобъектных связей между типами технологических объектов
        /// </summary>
        ITechObjectsTypesLinkEnumeration ObjectsTypesLinks { get; }
        /// <summary>
        /// Перечисление состояний
        /// </summary>
        ITechStateTypeEnumeration StatesTypes { get; }
        /// <summary>
        /// Перечисление состояний типов объектов
        /// </summary>
        ITechObjectTypeStateEnumeration ObjectsTypesStates { get; }
        /// <summary>
        /// Перечисление типов маркеров
        /// </summary>
        ITechMarkerTypeEnumeration MarkersTypes { get; }
        /// <summary>
        /// Перечисление нумераторов
        /// </summary>
        ITechNumeratorEnumeration Numerators { get; }
        /// <summary>
        /// Перечисление технологических фильтров
        /// </summary>
        ITechFilterEnumeration Filters { get; }
        /// <summary>
        /// Перечисление констант
        /// </summary>
        ITechConstantEnumeration Constants { get; }
        /// <summary>
        /// Пользовательские данные
        /// </summary>
        IReadOnlyDictionary<Guid, byte[]> CustomData { get; }
        /// <summary>
        /// Скриптовый движок
        /// </summary>
        ITechScriptEngine ScriptEngine { get; }
        /// <summary>
        /// Возвращает dto-представление технологической модели со всеми данными
        /// </summary>
        TechModelDto ToDto();
    }
}
