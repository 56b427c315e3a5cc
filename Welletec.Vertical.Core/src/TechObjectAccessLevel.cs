namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Уровни доступа к объектам.
    /// </summary>
    public enum TechObjectAccessLevel
    {
        /// <summary>
        /// Только чтение.
        /// </summary>
        ReadOnly = 1,
        /// <summary>
        /// Запись (и чтение).
        /// </summary>
        ReadWrite = 2,
        Change = ReadWrite,
        /// <summary>
        ///  Полный доступ.
        /// </summary>
        FullAccess = 3,
        FullRights = FullAccess,
    }
}
