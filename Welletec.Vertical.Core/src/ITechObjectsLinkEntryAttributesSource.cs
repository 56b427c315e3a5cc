using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Источник данных атрибутов записи структуры межобъектной связи
    /// </summary>
    public interface ITechObjectsLinkEntryAttributesSource
    {
        /// <summary>
        /// Возвращает все атрибуты записей структуры межобъектной связи
        /// </summary>
        /// <param name="cancellationToken">Токен отмены</param>
        Task<IReadOnlyList<ITechObjectsLinkEntryAttribute>> GetAll(CancellationToken cancellationToken);
        /// <summary>
        /// Возвращает атрибут записи структуры межобъектной связи по системному имени атрибута межобъектной связи
        /// </summary>
        /// <param name="name">Системное имя атрибута межобъектной связи</param>
        /// <param name="cancellationToken">Токен отмены</param>
        Task<ITechObjectsLinkEntryAttribute> GetByName(string name, CancellationToken cancellationToken);
    }
}
