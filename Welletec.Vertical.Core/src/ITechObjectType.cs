using Welletec.Vertical.Core.DataModels;

namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Тип технологического объекта
    /// </summary>
    public interface ITechObjectType : ITechModelElement, ITechMarkerOwner
    {
        /// <summary>
        /// Идентификатор в базе данных
        /// </summary>
        int Id { get; }
        /// <summary>
        /// Внешний идентификатор
        /// </summary>
        int ExternalId { get; }
        /// <summary>
        /// Системное имя
        /// </summary>
        string Name { get; }
        /// <summary>
        /// Отображаемое имя
        /// </summary>
        string DisplayName { get; }
        /// <summary>
        /// Описание
        /// </summary>
        string Description { get; }
        /// <summary>
        /// Тип системный
        /// </summary>
        bool IsSystem { get; }
        /// <summary>
        /// Тип абстрактный
        /// </summary>
        bool IsAbstract { get; }
        /// <summary>
        /// Тип версионный
        /// </summary>
        bool IsVersioned { get; }
        /// <summary>
        /// Базовый тип
        /// </summary>
        int BaseId { get; }
        /// <summary>
        /// Имя ключевого атрибута
        /// </summary>
        string KeyAttributeName { get; }
        /// <summary>
        /// Привязка к объектам других систем автоматизации
        /// </summary>
        ITechObjectTypeBinding Binding { get; }
        /// <summary>
        /// Тип является контейнером документов
        /// </summary>
        bool IsDocument { get; }
        /// <summary>
        /// Перечисление атрибутов
        /// </summary>
        ITechObjectTypeAttributeEnumeration Attributes { get; }
        /// <summary>
        /// Перечисление маркеров
        /// </summary>
        ITechMarkerEnumeration Markers { get; }
        /// <summary>
        /// Оформление типа объекта
        /// </summary>
        ITechObjectTypeDecoration Decoration { get; }
        /// <summary>
        /// Скриптовая функция toString
        /// </summary>
        ITechScriptFunction ToStringFunction { get; }
        /// <summary>
        /// Скриптовая функция verify 
        /// </summary>
        ITechScriptFunction VerifyFunction { get; }
        /// <summary>
        /// Перечисление функций
        /// </summary>
        ITechScriptFunctionEnumeration Functions { get; }
        /// <summary>
        /// Параметры создания вариативных технологий
        /// </summary>
        ITechObjectTypeVariativeTechnologyOptions VariativeTechnologyOptions { get; }
        /// <summary>
        /// Возвращает dto-представление типа технологического объекта
        /// </summary>
        TechObjectTypeDto ToDto();
        /// <summary>
        /// Является ли данный тип объекта потомком указанного типа
        /// </summary>
        /// <param name="type">Предполагаемый родительский тип объекта</param>
        bool IsDerivedFrom(ITechObjectType type);
        /// <summary>
        /// Является ли данный тип родительским для указанного
        /// </summary>
        /// <param name="type">Предполагаемый тип объекта-наследника</param>
        bool IsBaseFor(ITechObjectType type);
    }
}
