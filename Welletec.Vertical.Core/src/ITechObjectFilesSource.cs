using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Источник данных файлов технологического объекта
    /// </summary>
    public interface ITechObjectFilesSource
    {
        /// <summary>
        /// Возвращает все файлы технологического объекта
        /// </summary>
        /// <param name="cancellationToken">Токен отмены</param>
        Task<IReadOnlyList<ITechObjectFile>> GetAll(CancellationToken cancellationToken);
        /// <summary>
        /// Возвращает файл технологического объекта по идентификатору
        /// </summary>
        /// <param name="id">Идентификатор файла тех. объекта</param>
        /// <param name="cancellationToken">Токен отмены</param>
        Task<ITechObjectFile> GetById(int id, CancellationToken cancellationToken);
        /// <summary>
        /// Возвращает файл технологического объекта по системному имени файла
        /// </summary>
        /// <param name="name">Системное имя файла</param>
        /// <param name="cancellationToken">Токен отмены</param>
        Task<ITechObjectFile> GetByName(string name, CancellationToken cancellationToken);
        /// <summary>
        /// Добавить файл к технологическому объекту
        /// </summary>
        /// <param name="data">Информация о файле</param>
        /// <param name="content">Содержимое файла</param>
        /// <param name="cancellationToken">Токен отмены</param>
        Task<ITechObjectFile> Add(TechObjectFileDto data, byte[] content, CancellationToken cancellationToken);
        /// <summary>
        /// Удаляет файл из технологического объекта по имени файла
        /// </summary>
        /// <param name="name">Системное имя файла</param>
        /// <param name="cancellationToken">Токен отмены</param>
        Task DeleteByName(string name, CancellationToken cancellationToken);
    }
}
