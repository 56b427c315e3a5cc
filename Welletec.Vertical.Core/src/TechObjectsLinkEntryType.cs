namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Типы вхождения связей.
    /// </summary>
    public enum TechObjectsLinkEntryType
    {
        /// <summary>
        /// Служебная связь.
        /// </summary>
        Service = 0,
        ProductConfigurationBinding = Service,
        /// <summary>
        /// Обычная дискретная связь.
        /// </summary>
        Discrete = 1,
        Konstr = Discrete, Assembled = Discrete,
    }
}
