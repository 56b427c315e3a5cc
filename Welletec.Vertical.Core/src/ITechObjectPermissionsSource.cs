using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Источник данных прав пользователей на данный объект
    /// </summary>
    public interface ITechObjectPermissionsSource
    {
        /// <summary>
        /// Возвращает перечень полномочий пользователей на данный объект
        /// </summary>
        /// <param name="cancellationToken">Токен отмены</param>
        Task<ICollection<TechObjectGetPermissionResult>> GetPermissions(CancellationToken cancellationToken);
        /// <summary>
        /// Задает полномочия пользователей для данного объекта Technology. SetPermissions
        /// </summary>
        /// <param name="permissions">Перечень полномочий пользователей на данный объект</param>
        /// <param name="cancellationToken">Токен отмены</param>
        Task<List<TechObjectSetPermissionResult>> SetPermissions(List<TechObjectSetPermissionRequest> permissions, CancellationToken cancellationToken);
    }
}
