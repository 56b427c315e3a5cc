using Welletec.Vertical.Core.DataModels;

namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Представляет интерфейс взаимодействия со связями между объектами ВЕРТИКАЛЬ 2021.
    /// </summary>
    public interface ITechLinkType : ITechModelElement
    {
        /// <summary>
        /// Получает идентификатор типа связи.
        /// </summary>
        int Id { get; }

        /// <summary>
        /// Получает внешний идентификатор типа связи.
        /// </summary>
        int ExternalId { get; }

        /// <summary>
        /// Получает техническое имя типа связи.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Получает техническое имя типа связи для связей, направленных наоборот.
        /// </summary>
        string ReverseName { get; }

        /// <summary>
        /// Получает направление связи.
        /// </summary>
        TechLinkOrientation Orientation { get; }

        /// <summary>
        /// Получает значок связи между объектами.
        /// </summary>
        byte[] Icon { get; }

        /// <summary>
        /// Преобразует связь между объектами в её представление, используемое для передачи данных.
        /// </summary>
        /// <returns>Представление переносимых данных о связи между объектами.</returns>
        TechLinkTypeDto ToDto();
    }
}
