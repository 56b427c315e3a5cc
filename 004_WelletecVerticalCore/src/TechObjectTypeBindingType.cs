namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Представляет возможные типы связей исключений между объектами.
    /// </summary>
    public enum TechObjectTypeBindingType
    {
        /// <summary>
        /// Привязка запрещена.
        /// </summary>
        Forbidden = 0,
        /// <summary>
        /// Привязка обязательна.
        /// </summary>
        Required = 1,
        /// <summary>
        /// Привязка возможна.
        /// </summary>
        Possible = 2,
    }
}
