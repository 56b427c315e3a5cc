namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Межобъектная связь, пришедшая по динамическому правилу
    /// </summary>
    public interface ITechObjectsDynamicLink : ITechObjectsLink
    {
        /// <summary>
        /// Статус динамической связи
        /// </summary>
        ITechObjectDynamicModeStatus DynamicModeStatus { get; }
    }
}
