namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Тип параметра правила динамического режима.
    /// </summary>
    public enum TechDataDynamicModeRuleParameterType
    {
        /// <summary>
        /// Состояние версии объекта.
        /// </summary>
        VersionState = 0,
        Property = VersionState,
        /// <summary>
        /// Значение атрибута.
        /// </summary>
        Attribute = 1,
    }
}
