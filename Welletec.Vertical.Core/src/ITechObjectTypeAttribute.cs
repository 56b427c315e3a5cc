using Welletec.Vertical.Core.DataModels;

namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Атрибут типа технологического объекта
    /// </summary>
    public interface ITechObjectTypeAttribute : ITechMarkerOwner
    {
        /// <summary>
        /// Тип объекта
        /// </summary>
        ITechObjectType ObjectType { get; }
        /// <summary>
        /// Тип атрибута
        /// </summary>
        ITechAttributeType AttributeType { get; }
        /// <summary>
        /// Обязательный атрибут
        /// </summary>
        bool IsValueRequired { get; }
        /// <summary>
        /// Системный атрибут
        /// </summary>
        bool IsSystem { get; }
        /// <summary>
        /// Привязка к объектам других систем автоматизации
        /// </summary>
        ITechObjectTypeAttributeBinding Binding { get; }
        /// <summary>
        /// Ограничения значений атрибутов
        /// </summary>
        ITechAttributeRestrictions Restrictions { get; }
        /// <summary>
        /// Перечисление маркеров
        /// </summary>
        ITechMarkerEnumeration Markers { get; }
        /// <summary>
        /// Параметры создания вариативных технологий
        /// </summary>
        ITechObjectTypeAttributeVariativeTechnologyOptions VariativeTechnologyOptions { get; }
        /// <summary>
        /// Права пользователей
        /// </summary>
        ITechPermissionsSet Permissions { get; }
        /// <summary>
        /// Возвращает dto-представление атрибута данного типа технологического объекта
        /// </summary>
        TechObjectTypeAttributeDto ToDto();
    }
}
