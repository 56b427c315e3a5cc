namespace Welletec.Vertical.Core;

/// <summary>
/// Группы битов маски прав доступа.
/// </summary>
/// <remarks>
/// Чтение 1, изменение 2, полный доступ 1024, как их пишет источник прав объекта; полный доступ
/// лежит вне десяти битов, которые пересекает объединение прав.
/// </remarks>
[Flags]
public enum TechPermissionsGroup
{
    CanRead = 1,
    CanChange = 2,
    CanCreate = 4,
    CanRemove = 8,
    CanExecute = 16,
    CanDisplay = 32,
    CanManualChange = 64,
    /// <summary>
    /// Изменение всего; включает чтение и изменение.
    /// </summary>
    CanChangeAll = 128,
    AllAccess = 1024,
}
