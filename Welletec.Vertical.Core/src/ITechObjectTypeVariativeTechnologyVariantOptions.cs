using Welletec.Vertical.Core.DataModels;

namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Параметры создания варианта вариативных технологий для типа технологического объекта 
    /// </summary>
    public interface ITechObjectTypeVariativeTechnologyVariantOptions
    {
        /// <summary>
        /// Проверяет, можно ли создавать вариант вариативных технологий для данного типа объекта
        /// </summary>
        bool CanCreate { get; }
        /// <summary>
        /// Проверяет, можно ли изменять тип объекта в варианте вариативных технологий
        /// </summary>
        bool CanChange { get; }
        /// <summary>
        /// Проверяет, можно ли изменять источник варианта вариативных технологий
        /// </summary>
        bool CanChangeSource { get; }
        /// <summary>
        /// Возвращает dto-представление параметров создания варианта вариативных технологий для типа технологического объекта
        /// </summary>
        TechObjectTypeVariativeTechnologyVariantOptionsDto ToDto();
    }
}
