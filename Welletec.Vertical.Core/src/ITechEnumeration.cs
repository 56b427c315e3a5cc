using System.Collections.Generic;

namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Представляет интерфейс взаимодействия с перечислением, содержащим объекты представления модели ВЕРТИКАЛЬ 2021.
    /// </summary>
    /// <typeparam name="T">Тип элемента перечисления.</typeparam>
    public interface ITechEnumeration<T> : IEnumerable<T>
    {
        /// <summary>
        /// Получает количество элементов в представляемом перечислении.
        /// </summary>
        int Count { get; }

        /// <summary>
        /// Возвращает элемент перечисления по его индексу в коллекции.
        /// </summary>
        /// <param name="index">Индекс элемента.</param>
        /// <returns>Элемент перечисления.</returns>
        /// <exception cref="ValidationException">Значение <paramref name="index"/> меньше 0 или не достигает <see cref="Count"/>.</exception>
        T this[int index] { get; }

        /// <summary>
        /// Определяет, содержится ли указанный элемент в представляемом перечислении.
        /// </summary>
        /// <param name="item">Элемент для поиска в перечислении.</param>
        /// <returns><see langword="true"/>, если элемент найден; иначе <see langword="false"/>.</returns>
        bool Contains(T item);
    }
}
