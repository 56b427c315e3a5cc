using System.Collections.Generic;

namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Представляет интерфейс взаимодействия с перечислением фильтров для выборки объектов ВЕРТИКАЛЬ 2021.
    /// </summary>
    public interface ITechFilterEnumeration : ITechEnumeration<ITechFilter>
    {
        /// <summary>
        /// Возвращает фильтр с указанным идентификатором.
        /// </summary>
        /// <param name="id">Идентификатор фильтра.</param>
        /// <returns>Фильтр.</returns>
        /// <exception cref="ValidationException">Значение <paramref name="id"/> меньше 0.</exception>
        /// <exception cref="KeyNotFoundException">Фильтр с заданным идентификатором не найден.</exception>
        ITechFilter GetById(int id);

        /// <summary>
        /// Возвращает фильтр с указанным именем.
        /// </summary>
        /// <param name="name">Имя фильтра.</param>
        /// <returns>Фильтр.</returns>
        /// <exception cref="ValidationException">Значение <paramref name="name"/> равно <see langword="null"/> или состоит только из пробельных символов.</exception>
        /// <exception cref="KeyNotFoundException">Фильтр с заданным именем не найден.</exception>
        ITechFilter GetByName(string name);

        /// <summary>
        /// Определяет, содержится ли фильтр с указанным именем в представляемом перечислении.
        /// </summary>
        /// <param name="name">Имя фильтра.</param>
        /// <returns><see langword="true"/>, если фильтр найден; иначе <see langword="false"/>.</returns>
        bool Contains(string name);
    }
}
