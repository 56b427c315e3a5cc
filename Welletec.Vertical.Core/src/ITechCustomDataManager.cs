using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Представляет интерфейс взаимодействия с менеджером пользовательских данных.
    /// </summary>
    public interface ITechCustomDataManager
    {
        /// <summary>
        /// Получает пользовательские данные для указанного объекта без информации о его разрешениях. 
        /// </summary>
        /// <remarks>Имеет пессимистичное поведение, возвращает все словари.</remarks>
        /// <param name="id">Идентификатор объекта, для которого необходимо получить пользовательские данные.</param>
        /// <returns>Словарь с идентификатором и значением составного значения.</returns>
        Task<Dictionary<Guid, byte[]>> GetObjectVersionCustomDataDictionaries(int id, CancellationToken cancellationToken);

        /// <summary>
        /// Устанавливает пользовательские данные для указанного объекта.
        /// </summary>
        /// <param name="obj">Объект, для которого необходимо установить пользовательские данные.</param>
        /// <param name="guid">Guid пользовательского объекта, данные которого необходимо установить.</param>
        /// <param name="data">Данные для составного значения.</param>
        /// <returns>Асинхронная операция.</returns>
        Task SetObjectVersionCustomData(ITechObject obj, Guid guid, Byte[] data, CancellationToken cancellationToken);

        /// <summary>
        /// Получает пользовательский объект.
        /// </summary>
        /// <param name="guid">Guid пользовательского объекта, данные которого необходимо получить.</param>
        /// <param name="cancellationToken">Токен отмены.</param>
        /// <returns>Пользовательский объект.</returns>
        Task<T> GetModelCustomDataDictionary<T>(Guid guid, CancellationToken cancellationToken);
    }
}
