using System.Collections.Generic;

namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Представляет интерфейс взаимодействия с перечислением констант ВЕРТИКАЛЬ 2021.
    /// </summary>
    public interface ITechConstantEnumeration : ITechEnumeration<ITechConstant>
    {
        /// <summary>
        /// Возвращает значение константы с указанным именем.
        /// </summary>
        /// <param name="name">Имя константы.</param>
        /// <returns>Константа.</returns>
        /// <exception cref="ValidationException">Значение <paramref name="name"/> равно <see langword="null"/> или состоит только из пробельных символов.</exception>
        /// <exception cref="KeyNotFoundException">Константа с заданным именем не найдена.</exception>
        ITechConstant GetByName(string name);

        /// <summary>
        /// Получает перечисление констант ВЕРТИКАЛЬ 2021 из заданной группы.
        /// </summary>
        /// <param name="groupName">Техническое имя группы.</param>
        /// <returns>Перечисление констант из группы с заданным техническим именем.</returns>
        ITechConstantEnumeration GetByGroupName(string groupName);

        /// <summary>
        /// Определяет, содержится ли константа ВЕРТИКАЛЬ 2021 с указанным именем в представляемом перечислении.
        /// </summary>
        /// <param name="name">Имя константы.</param>
        /// <returns><see langword="true"/>, если константа найдена; иначе <see langword="false"/>.</returns>
        bool Contains(string name);
    }
}
