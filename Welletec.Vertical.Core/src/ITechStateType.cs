using Welletec.Vertical.Core.DataModels;

namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Представляет тип состояний.
    /// </summary>
    public interface ITechStateType : ITechModelElement
    {
        /// <summary>
        /// Идентификатор.
        /// </summary>
        int Id { get; }
        /// <summary>
        /// Внешний (системный) идентификатор.
        /// </summary>
        int ExternalId { get; }
        /// <summary>
        /// Имя.
        /// </summary>
        string Name { get; }
        /// <summary>
        /// Иконка.
        /// </summary>
        byte[] Icon { get; }

        /// <summary>
        /// This is data object converter method.
        /// </summary>
        TechStateTypeDto ToDto();
    }
}
