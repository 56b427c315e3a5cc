namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Ориентация связей.
    /// </summary>
    public enum TechLinkOrientation
    {
        /// <summary>
        /// Zero is the enum default, so an unset orientation reads as Vertical.
        /// </summary>
        Vertical = 0,
        Horizontal = 1,
    }
}
