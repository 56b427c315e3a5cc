namespace Welletec.Vertical.Core;

/// <summary>
/// Тип субъекта (владельца) набора разрешений прав доступа к системным объектам.
/// </summary>
public enum PermissionOwnerType
{
    /// <summary>
    /// Неизвестный тип субъекта (владельца) набора разрешений - по умолчанию.
    /// </summary>
    Unknown = 0,
    /// <summary>
    /// Подразделение.
    /// </summary>
    Unit = 1,
    /// <summary>
    /// Позиция.
    /// </summary>
    Post = 2,
    /// <summary>
    /// Конкретный профиль комплектации.
    /// </summary>
    Role = 4,
    UserGroup = Role,
    /// <summary>
    /// Конкретная учетная запись пользователя.
    /// </summary>
    User = 8,
    Organization = 16,
}
