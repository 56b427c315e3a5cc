namespace Welletec.Vertical.Core.Loodsman;

/// <summary>
/// Информация о пользователя - носителе технологического объекта
/// </summary>
internal class TechUserInfo : ITechUserInfo
{
    /// <summary>
    /// Конструктор инициализации
    /// </summary>
    /// <param name="data">Объект данных о пользователе</param>
    public TechUserInfo(TechUserInfoDto data)
    {
        // Role strings that are not valid GUIDs are dropped silently, so ToDto may return fewer
        // roles than were given.
        Roles = data.Roles.Where(item => Guid.TryParse(item, out _)).Select(Guid.Parse).ToList();
    }

    /// <inheritdoc cref="ITechUserInfo.Roles"/>
    public List<Guid> Roles { get; }

    /// <inheritdoc cref="ITechUserInfo.ToDto"/>
    public TechUserInfoDto ToDto()
    {
        return new TechUserInfoDto
        {
            Roles = Roles.Select(item => item.ToString()).ToList()
        };
    }
    
    /// <summary>
    /// Explicit interface members pass straight through to the public ones so both paths give the
    /// same data.
    /// </summary>
    List<Guid> ITechUserInfo.Roles => Roles;
    TechUserInfoDto ITechUserInfo.ToDto() => ToDto();
}
