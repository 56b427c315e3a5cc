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
        /// <summary>
        /// Сильная привязка (неразрывная))
        /// </summary>
        Strong = 1,
        /// <summary>
        /// Слабая привязка.
        /// </summary>
        Weak = 2,
    }
}
