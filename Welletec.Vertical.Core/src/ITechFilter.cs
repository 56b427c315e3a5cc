using Welletec.Vertical.Core.DataModels;

namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Представляет интерфейс взаимодействия с фильтром для выборки объектов ВЕРТИКАЛЬ 2021.
    /// </summary>
    public interface ITechFilter : ITechModelElement
    {
        /// <summary>
        /// Получает идентификатор фильтра.
        /// </summary>
        int Id { get; }

        /// <summary>
        /// Получает техническое имя фильтра.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Получает отображаемое имя фильтра.
        /// </summary>
        string DisplayName { get; }

        /// <summary>
        /// Получает описание фильтра.
        /// </summary>
        string Description { get; }

        /// <summary>
        /// Получает значение, определяющее, является ли фильтр системным.
        /// </summary>
        bool IsSystem { get; }

        /// <summary>
        /// Получает типы объектов, которые необходимо отобрать.
        /// </summary>
        ITechObjectTypeEnumeration ObjectsTypes { get; }

        /// <summary>
        /// Преобразует фильтр для выборки объектов ВЕРТИКАЛЬ 2021 в его представление, используемое для передачи данных.
        /// </summary>
        /// <returns>Представление переносимых данных о фильтре для выборки объектов ВЕРТИКАЛЬ 2021.</returns>
        TechFilterDto ToDto();
    }
}
