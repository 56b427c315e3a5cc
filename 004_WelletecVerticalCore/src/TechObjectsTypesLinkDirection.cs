namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Направления связи.
    /// </summary>
    public enum TechObjectsTypesLinkDirection
    {
        /// <summary>
        /// Обе.
        /// </summary>
        Both = 0,
        /// <summary>
        /// Прямая связь.
        /// </summary>
        Direct = 1,
        /// <summary>
        /// Обратная связь.
        /// </summary>
        Reverse = -1,
    }
}
