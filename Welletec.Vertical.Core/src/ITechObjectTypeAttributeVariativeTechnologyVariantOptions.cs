using Welletec.Vertical.Core.DataModels;

namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Параметры создания варианта вариативных технологий для свойства типа технологического объекта
    /// </summary>
    public interface ITechObjectTypeAttributeVariativeTechnologyVariantOptions
    {
        /// <summary>
        /// Проверяет, можно ли изменять свойсто в варианте вариативных технологий
        /// </summary>
        bool CanChange { get; }
        /// <summary>
        /// Возвращает dto-представление параметров создания варианта вариативных технологий для свойства типа технологического объекта
        /// </summary>
        TechObjectTypeAttributeVariativeTechnologyVariantOptionsDto ToDto();
    }
}
