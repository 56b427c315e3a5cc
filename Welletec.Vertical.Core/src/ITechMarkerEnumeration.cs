using System.Collections.Generic;

namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Представляет интерфейс взаимодействия с перечислением маркеров объекта ВЕРТИКАЛЬ 2021.
    /// </summary>
    public interface ITechMarkerEnumeration : ITechEnumeration<ITechMarker>
    {
        /// <summary>
        /// Возвращает маркер с указанным именем.
        /// </summary>
        /// <param name="name">Имя маркера.</param>
        /// <returns>Маркер.</returns>
        /// <exception cref="ValidationException">Значение <paramref name="name"/> равно <see langword="null"/> или состоит только из пробельных символов.</exception>
        /// <exception cref="KeyNotFoundException">Маркер с заданным именем не найден.</exception>
        ITechMarker GetByName(string name);

        /// <summary>
        /// Определяет, содержится ли маркер объекта ВЕРТИКАЛЬ 2021 с указанным именем в представляемом перечислении.
        /// </summary>
        /// <param name="name">Имя маркера.</param>
        /// <returns><see langword="true"/>, если маркер найден; иначе <see langword="false"/>.</returns>
        bool Contains(string name);
    }
}
