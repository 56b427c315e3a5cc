using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Источник данных атрибутов межобъектной связи
    /// </summary>
    public interface ITechObjectsLinkAttributesSource
    {
        /// <summary>
        /// Возвращает атрибут межобъектной связи по системному имени типа атрибута межобъектной связи
        /// </summary>
        /// <param name="name">Системное имя типа атрибута межобъектной связи</param>
        /// <param name="cancellationToken">Токен отмены</param>
        Task<ITechObjectsLinkAttribute> GetByName(string name, CancellationToken cancellationToken);
        /// <summary>
        /// Возвращает атрибут межобъектной связи по типу атрибута межобъектной связи
        /// </summary>
        /// <param name="type">Тип атрибута</param>
        /// <param name="cancellationToken">Токен отмены</param>
        Task<ITechObjectsLinkAttribute> GetByType(ITechAttributeType type, CancellationToken cancellationToken);
        /// <summary>
        /// Возвращает все атрибуты межобъектной связи
        /// </summary>
        /// <param name="cancellationToken">Токен отмены</param>
        Task<IReadOnlyList<ITechObjectsLinkAttribute>> GetAll(CancellationToken cancellationToken);
        /// <summary>
        /// Возвращает атрибуты межобъектных связей по списку системных имен
        /// </summary>
        /// <param name="attributesNames">Список системных имен атрибутов типов межобъектных связей</param>
        /// <param name="cancellationToken">Токен отмены</param>
        Task<IReadOnlyList<ITechObjectsLinkAttribute>> GetByNames(ICollection<string> attributesNames, CancellationToken cancellationToken);
        /// <summary>
        /// Заполняет атрибуты межобъектных связей данными из внешних источников
        /// </summary>
        /// <param name="attributesNames">Перечень системных имен атрибутов типов межобъектных связей, перед заполнением данными</param>
        /// <param name="location">Расположение объекта связи</param>
        /// <param name="cancellationToken">Токен отмены</param>
        Task<IReadOnlyList<TechObjectLinkAttributeFillExternalDataResultDto>> FillExternalData(ICollection<string> attributesNames, string location, CancellationToken cancellationToken);
    }
}
