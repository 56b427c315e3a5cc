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
        Independent = Forbidden,
        /// <summary>
        /// Привязка обязательна.
        /// </summary>
        Required = 1,
        OnlyStrongRules = Required, Object = Required, Konstr = Required, Document = Required, Left = Required, TypedBinding = Required,
        /// <summary>
        /// Привязка возможна.
        /// </summary>
        Possible = 2,
        StrongAnyInheritanceRules = Possible, Polynom = Possible, Doc = Possible, File = Possible, Right = Possible,
    }
}
