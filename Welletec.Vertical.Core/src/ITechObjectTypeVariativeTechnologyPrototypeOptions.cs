using Welletec.Vertical.Core.DataModels;

namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Параметры создания прототипа вариативных технологий для типа технологического объекта 
    /// </summary>
    public interface ITechObjectTypeVariativeTechnologyPrototypeOptions
    {
        /// <summary>
        /// Проверяет, можно ли создавать прототип вариативных технологий для данного типа объекта
        /// </summary>
        bool CanCreate { get; }
        /// <summary>
        /// Возвращает dto-представление параметров создания прототипа вариативных технологий для типа технологического объекта
        /// </summary>
        TechObjectTypeVariativeTechnologyPrototypeOptionsDto ToDto();
    }
}
