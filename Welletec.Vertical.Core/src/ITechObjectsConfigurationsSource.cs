using Welletec.Vertical.Core.DataTransferObjects;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Источник данных конфигураций технологических объектов
    /// </summary>
    public interface ITechObjectsConfigurationsSource
    {
        /// <summary>
        /// Возвращает свойства вариантов объекта, на которые можно заменить заданный через "Заменить на"
        /// </summary>
        /// <param name="obj">Объект, для которого необходимо подобрать возможные варинты замены</param>
        /// <param name="cancellationToken">Токен отмены</param>
        Task<IReadOnlyCollection<TechObjectVariantInfoDto>> GetChangeVariants(ITechObject obj, CancellationToken cancellationToken);
        /// <summary>
        /// Возвращает свойство Использовать текущую конфигурацию
        /// </summary>
        /// <param name="cancellationToken">Токен отмены</param>
        Task<bool> GetUseCurrentConfiguration(CancellationToken cancellationToken);
        /// <summary>
        /// Задает свойство Использовать текущую конфигурацию
        /// </summary>
        /// <param name="useCurrentConfig">Использовать текущую конфигруацию</param>
        /// <param name="cancellationToken">Токен отмены</param>
        Task SetUseCurrentConfiguration(bool useCurrentConfig, CancellationToken cancellationToken);
    }
}
