using Welletec.Vertical.Core.DataModels;

namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Представляет интерфейс взаимодействия с маркером объекта ВЕРТИКАЛЬ 2021.
    /// </summary>
    public interface ITechMarker
    {
        /// <summary>
        /// Получает объект, которому должен был принадлежать маркер.
        /// </summary>
        ITechMarkerOwner Owner { get; }

        /// <summary>
        /// Получает тип маркера.
        /// </summary>
        ITechMarkerType Type { get; }

        /// <summary>
        /// Получает значение маркера.
        /// </summary>
        object Value { get; }

        /// <summary>
        /// Преобразует маркер в представление, используемое для передачи данных.
        /// </summary>
        /// <returns>Представление переносимых данных о маркере.</returns>
        TechMarkerDto ToDto();
    }
}
