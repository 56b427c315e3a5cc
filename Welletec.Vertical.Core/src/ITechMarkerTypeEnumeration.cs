using System.Collections.Generic;

namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Представляет интерфейс взаимодействия с перечислением типов маркеров объектов ВЕРТИКАЛЬ 2021.
    /// </summary>
    public interface ITechMarkerTypeEnumeration : ITechEnumeration<ITechMarkerType>
    {
        /// <summary>
        /// Возвращает тип маркера объкта с указанным идентификатором.
        /// </summary>
        /// <param name="id">Идентификатор типа маркера объекта.</param>
        /// <returns>Тип маркера объекта.</returns>
        /// <exception cref="ValidationException">Значение <paramref name="id"/> меньше 0.</exception>
        /// <exception cref="KeyNotFoundException">Тип маркера объекта с заданным идентификатором не найден.</exception>
        ITechMarkerType GetById(int id);

        /// <summary>
        /// Возвращает тип маркера объкта с указанным именем.
        /// </summary>
        /// <param name="name">Имя типа маркера объекта.</param>
        /// <returns>Тип маркера объекта.</returns>
        /// <exception cref="ValidationException">Значение <paramref name="name"/> равно <see langword="null"/> или состоит только из пробельных символов.</exception>
        /// <exception cref="KeyNotFoundException">Тип маркера объекта с заданным именем не найден.</exception>
        ITechMarkerType GetByName(string name);

        /// <summary>
        /// Определяет, содержится ли тип маркера объекта с указанным именем в представляемом перечислении.
        /// </summary>
        /// <param name="name">Имя типа маркера объекта.</param>
        /// <returns><see langword="true"/>, если тип маркера объекта найден; иначе <see langword="false"/>.</returns>
        bool Contains(string name);
    }
}
