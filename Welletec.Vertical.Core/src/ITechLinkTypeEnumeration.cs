using System.Collections.Generic;

namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Представляет интерфейс взаимодействия с перечислением типов связей между объектами ВЕРТИКАЛЬ 2021.
    /// </summary>
    public interface ITechLinkTypeEnumeration : ITechEnumeration<ITechLinkType>
    {
        /// <summary>
        /// Возвращает тип связи с указанным идентификатором.
        /// </summary>
        /// <param name="id">Идентификатор типа связи.</param>
        /// <returns>Тип связи.</returns>
        /// <exception cref="ValidationException">Значение <paramref name="id"/> меньше 0.</exception>
        /// <exception cref="KeyNotFoundException">Тип связи с заданным идентификатором не найден.</exception>
        ITechLinkType GetById(int id);

        /// <summary>
        /// Возвращает тип связи с указанным внешним идентификатором.
        /// </summary>
        /// <param name="externalId">Внешний идентификатор типа связи.</param>
        /// <returns>Тип связи.</returns>
        /// <exception cref="ValidationException">Значение <paramref name="externalId"/> меньше 0.</exception>
        /// <exception cref="KeyNotFoundException">Тип связи с заданным внешним идентификатором не найден.</exception>
        ITechLinkType GetByExternalId(int externalId);

        /// <summary>
        /// Возвращает тип связи с указанным именем.
        /// </summary>
        /// <param name="name">Имя типа связи.</param>
        /// <returns>Тип связи.</returns>
        /// <exception cref="ValidationException">Значение <paramref name="name"/> равно <see langword="null"/> или состоит только из пробельных символов.</exception>
        /// <exception cref="KeyNotFoundException">Тип связи с заданным именем не найден.</exception>
        ITechLinkType GetByName(string name);

        /// <summary>
        /// Определяет, содержится ли тип связи с указанным именем в представляемом перечислении.
        /// </summary>
        /// <param name="name">Имя типа связи.</param>
        /// <returns><see langword="true"/>, если тип связи найден; иначе <see langword="false"/>.</returns>
        bool Contains(string name);
    }
}
