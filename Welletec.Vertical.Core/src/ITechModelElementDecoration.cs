using Welletec.Vertical.Core.DataModels;

namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Оформление элемента технологической модели
    /// </summary>
    public interface ITechModelElementDecoration
    {
        /// <summary>
        /// Владелец оформления
        /// </summary>
        ITechModelElement Owner { get; }
        /// <summary>
        /// Иконка в формате PNG
        /// </summary>
        byte[] Icon { get; }
        /// <summary>
        /// Цвет шрифта
        /// </summary>
        string Foreground { get; }
        /// <summary>
        /// Текст должен быть полужирным
        /// </summary>
        bool IsBold { get; }
        /// <summary>
        /// Текст должен быть курсивом
        /// </summary>
        bool IsItalic { get; }
        /// <summary>
        /// Возвращает dto-представление оформления элемента технологической модели
        /// </summary>
        TechModelElementDecorationDto ToDto();
    }
}
