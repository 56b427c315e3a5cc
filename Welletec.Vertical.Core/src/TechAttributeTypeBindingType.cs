namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Представляет возможные типы свяки атрибута.
    /// </summary>
    public enum TechAttributeTypeBindingType
    {
        /// <summary>
        /// Привязка запрещена.
        /// </summary>
        Forbidden = 0,
        None = Forbidden,
        /// <summary>
        /// Сильная привязка (неразрывная))
        /// </summary>
        Strong = 1,
        Dependent = Strong,
        /// <summary>
        /// Слабая привязка.
        /// </summary>
        Weak = 2,
        AttributeOverride = Weak,
        /// <summary>
        /// Права на изменение атрибута берутся из метаданных (не привязка: своё значение, которого
        /// нет у атрибутов без привязки).
        /// </summary>
        MetadataPermissions = 3,
    }
}
