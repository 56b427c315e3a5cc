using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Источник данных атрибутов технологического объекта
    /// </summary>
    public interface ITechObjectAttributesSource
    {
        /// <summary>
        /// Возвращает атрибут технологического объекта по системному имени атрибута
        /// </summary>
        /// <param name="name">Системное имя атрибута</param>
        /// <param name="cancellationToken">Токен отмены</param>
        Task<ITechObjectAttribute> GetByName(string name, CancellationToken cancellationToken);
        /// <summary>
        /// Возвращает атрибут технологического объекта по типу атрибута
        /// </summary>
        /// <param name="type">Тип атрибута</param>
        /// <param name="cancellationToken">Токен отмены</param>
        Task<ITechObjectAttribute> GetByType(ITechAttributeType type, CancellationToken cancellationToken);
        /// <summary>
        /// Возвращает атрибут технологического объекта по его идентификатору
        /// </summary>
        /// <param name="id">Идентификатор атрибута тех. объекта</param>
        /// <param name="cancellationToken">Токен отмены</param>
        Task<ITechObjectAttribute> GetById(int id, CancellationToken cancellationToken);
        /// <summary>
        /// Возвращает все атрибуты технологического объекта
        /// </summary>
        /// <param name="cancellationToken">Токен отмены</param>
        Task<IReadOnlyList<ITechObjectAttribute>> GetAll(CancellationToken cancellationToken);
        /// <summary>
        /// Возвращает атрибуты технологического объекта по списку системных имен
        /// </summary>
        /// <param name="attributeNames"></param>
        /// <param name="cancellationToken">Токен отмены</param>
        Task<IReadOnlyList<ITechObjectAttribute>> GetByNames(ICollection<string> attributeNames, CancellationToken cancellationToken);
        /// <summary>
        /// Заполняет атрибуты технологического объекта данными из внешних источников
        /// </summary>
        /// <param name="attributeNames">Перечень системных имен атрибутов, перед заполнением данными</param>
        /// <param name="location">Расположение объекта</param>
        /// <param name="cancellationToken">Токен отмены</param>
        Task<IReadOnlyList<TechObjectAttributeFillExternalDataResultDto>> FillExternalData(ICollection<string> attributeNames, string location, CancellationToken cancellationToken);
    }
}
