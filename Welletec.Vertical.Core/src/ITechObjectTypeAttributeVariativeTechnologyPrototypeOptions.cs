using Welletec.Vertical.Core.DataModels;

namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Параметры создания прототипа вариативных технологий для свойства типа технологического объекта
    /// </summary>
    public interface ITechObjectTypeAttributeVariativeTechnologyPrototypeOptions
    {
        /// <summary>
        /// Возвращает dto-представление параметров создания прототипа вариативных технологий для свойства типа технологического объекта
        /// </summary>
        TechObjectTypeAttributeVariativeTechnologyPrototypeOptionsDto ToDto();
    }
}
