namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Представляет перечисление типов состояний.
    /// </summary>
    public interface ITechStateTypeEnumeration : ITechEnumeration<ITechStateType>
    {
        /// <summary>
        /// Получить тип состояний по идентификатору.
        /// </summary>
        /// <param name="id">Идентификатор.</param>
        ITechStateType GetById(int id);
        /// <summary>
        /// Получить тип состояний по имени.
        /// </summary>
        /// <param name="name">Имя.</param>
        ITechStateType GetByName(string name);
        /// <summary>
        /// Проверить наличие типа состояний с заданным именем.
        /// </summary>
        /// <param name="name">Имя типа состояний.</param>
        /// <returns>Есть ли указанный тип состояний.</returns>
        bool Contains(string name);
    }
}
