using System;
using System.Threading;
using System.Threading.Tasks;

namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Файл технологического объекта
    /// </summary>
    public interface ITechObjectFile
    {
        /// <summary>
        /// Технологический объект, которому принадлежит файл
        /// </summary>
        ITechObject Object { get; }
        /// <summary>
        /// Идентификатор в базе данных
        /// </summary>
        int Id { get; }
        /// <summary>
        /// Системное имя файла
        /// </summary>
        string Name { get; }
        /// <summary>
        /// Размер файла в байтах
        /// </summary>
        int Size { get; }
        /// <summary>
        /// Дата и время создания файла
        /// </summary>
        DateTime CreationDate { get; }
        /// <summary>
        /// Дата и время последнего изменения файла
        /// </summary>
        DateTime ModificationDate { get; }
        /// <summary>
        /// Файл доступен только для чтения
        /// </summary>
        bool IsReadOnly { get; }
        /// <summary>
        /// Путь к файлу
        /// </summary>
        string Path { get; }
        /// <summary>
        /// Получить содержимое файла в виде массива байт
        /// </summary>
        /// <param name="cancellationToken">Токен отмены</param>
        Task<byte[]> GetContent(CancellationToken cancellationToken);
        /// <summary>
        /// Возвращает dto-представление файла технологического объекта
        /// </summary>
        TechObjectFileDto ToDto();
    }
}
