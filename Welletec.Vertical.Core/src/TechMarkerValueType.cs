namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Константы для указания типа данных маркера.
    /// </summary>
    public enum TechMarkerValueType
    {
        /// <summary>
        /// Zero is the enum default, so an unset marker type reads as None.
        /// </summary>
        None = 0,

        Boolean = 1,

        Integer = 2,

        Double = 3,

        String = 4,

        Binary = 5,
    }
}
