using Welletec.Vertical.Core.DataModels;

namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Представляет информацию о пользователе.
    /// </summary>
    public interface ITechUserInfo
    {
        /// <summary>
        /// Если в проектировании роли нет, то null.
        /// </summary>
        List<Guid> Roles { get; }
        /// <summary>
        /// This is data object converter method.
        /// </summary>
        TechUserInfoDto ToDto();
    }
}
