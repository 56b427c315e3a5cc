using Welletec.Vertical.Core.DataModels;

namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Представляет набор из объектов разрешений.
    /// </summary>
    public interface ITechPermissionsSet : IEnumerable<KeyValuePair<Guid, int>>
    {
        /// <summary>
        /// Объект-владелец.
        /// </summary>
        public ITechModelElement Owner { get; }

        /// <summary>
        /// Удалить объект разрешений из коллекции по идентификатору.
        /// </summary>
        /// <param name="id">Идентификатор объекта разрешений.</param>
        public void Clear(Guid id);

        /// <summary>
        /// Возвращает коллекцию объектов разрешений по коллекции идентификаторов.
        /// </summary>
        /// <param name="ids">Коллекция идентификаторов.</param>
        public IEnumerable<ITechPermissions> GetPermissions(IEnumerable<Guid> ids);

        /// <summary>
        /// Возвращает значение разрешений по <paramref name="id"/>.
        /// </summary>
        /// <param name="id">Идентификатор.</param>
        /// <returns>Значение разрешений из Web-сервиса.</returns>
        public int Get(Guid id);

        /// <summary>
        /// Установить разрешения по заданному идентификатору.
        /// </summary>
        /// <param name="id">Идентификатор.</param>
        /// <param name="rights">Значение битовой маски разрешений. Для справки, допустим такой код:
        /// <code>permissions.Set(Guid.Empty, (int)(TechObjectAccessLevel.ReadOnly | TechObjectAccessLevel.ReadWrite));</code></param>
        public void Set(Guid id, int rights);
        /// <summary>
        /// This is data object converter method.
        /// </summary>
        TechPermissionsSetDto ToDto();
    }
}
