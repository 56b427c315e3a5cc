using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Источник данных нумераторов
    /// </summary>
    public interface ITechNumeratorSource
    {
        /// <summary>
        /// Возвращает все нумераторы, допускающие ручной ввод 
        /// </summary>
        /// <param name="cancellationToken">Токен отмены</param>
        Task<IReadOnlyList<ITechNumerator>> GetEnabledNumerators(CancellationToken cancellationToken);
        /// <summary>
        /// Задает допускающие ручной ввод нумераторы и ссоответствующие им последние номера
        /// Если все нумераторы не допускают ручной ввод, то все последние номера удаляются
        /// </summary>
        /// <param name="numerators">Список нумераторов, допускающих ручной ввод и их последних номеров</param>
        /// <param name="cancellationToken">Токен отмены</param>
        Task SetNumerators(IReadOnlyList<ITechNumerator> numerators, CancellationToken cancellationToken);
    }
}
