using Welletec.Vertical.Core.DataModels;

namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Параметры создания вариативных технологий для типа технологического объекта
    /// </summary>
    public interface ITechObjectTypeVariativeTechnologyOptions
    {
        /// <summary>
        /// Параметры создания прототипа вариативных технологий
        /// </summary>
        ITechObjectTypeVariativeTechnologyPrototypeOptions Prototype { get; }
        /// <summary>
        /// Параметры создания вариантов вариативных технологий
        /// </summary>
        ITechObjectTypeVariativeTechnologyVariantOptions Variant { get; }
        /// <summary>
        /// Возвращает dto-представление параметров создания вариативных технологий для типа технологического объекта
        /// </summary>
        TechObjectTypeVariativeTechnologyOptionsDto ToDto();
    }
}
