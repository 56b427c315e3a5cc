using System.Collections.Generic;

namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Представляет интерфейс взаимодействия с перечислением типов атрибутов объектов ВЕРТИКАЛЬ 2021.
    /// </summary>
    public interface ITechAttributeTypeEnumeration : ITechEnumeration<ITechAttributeType>
    {
        /// <summary>
        /// Возвращает тип атрибута объекта с указанным идентификатором.
        /// </summary>
        /// <param name="id">Идентификатор типа атрибута объекта.</param>
        /// <returns>Тип атрибута объекта.</returns>
        /// <exception cref="ValidationException">Значение <paramref name="id"/> меньше 0.</exception>
        /// <exception cref="KeyNotFoundException">Тип атрибута с заданным идентификатором не найден.</exception>
        ITechAttributeType GetById(int id);

        /// <summary>
        /// Возвращает тип атрибута объекта с указанным внешним идентификатором.
        /// </summary>
        /// <param name="id">Внешний идентификатор типа атрибута объекта.</param>
        /// <returns>Тип атрибута объекта.</returns>
        /// <exception cref="ValidationException">Значение <paramref name="id"/> меньше 0.</exception>
        /// <exception cref="KeyNotFoundException">Тип атрибута с указанным внешним идентификатором не найден.</exception>
        ITechAttributeType GetByExternalId(int id);

        /// <summary>
        /// Возвращает тип атрибута объекта с указанным именем.
        /// </summary>
        /// <param name="name">Имя типа атрибута объекта.</param>
        /// <returns>Тип атрибута объекта.</returns>
        /// <exception cref="ValidationException">Значение <paramref name="name"/> равно <see langword="null"/> или состоит только из пробельных символов.</exception>
        /// <exception cref="KeyNotFoundException">Тип атрибута с заданным именем не найден.</exception>
        ITechAttributeType GetByName(string name);

        /// <summary>
        /// Определяет, содержится ли тип атрибута с указанным именем в представляемом перечислении.
        /// </summary>
        /// <param name="name">Имя типа атрибута объекта.</param>
        /// <returns><see langword="true"/>, если тип атрибута найден; иначе <see langword="false"/>.</returns>
        bool Contains(string name);
    }
}
