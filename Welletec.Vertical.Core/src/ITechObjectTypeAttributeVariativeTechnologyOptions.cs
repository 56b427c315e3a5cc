using Welletec.Vertical.Core.DataModels;

namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Параметры создания вариативных технологий для свойсвта типа технологического объекта
    /// </summary>
    public interface ITechObjectTypeAttributeVariativeTechnologyOptions
    {
        /// <summary>
        /// Параметры создания прототипа вариативных технологий
        /// </summary>
        ITechObjectTypeAttributeVariativeTechnologyPrototypeOptions Prototype { get; }
        /// <summary>
        /// Параметры создания вариантов вариативных технологий
        /// </summary>
        ITechObjectTypeAttributeVariativeTechnologyVariantOptions Variant { get; }
        /// <summary>
        /// Возвращает dto-представление параметров создания вариативных технологий для свойсвта типа технологического объекта
        /// </summary>
        TechObjectTypeAttributeVariativeTechnologyOptionsDto ToDto();
    }
}
