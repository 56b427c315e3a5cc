using Welletec.Vertical.Core.DataModels;

namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Правило привязки
    /// </summary>
    public interface ITechObjectTypeBindingRule
    {
        /// <summary>
        /// Группа
        /// </summary>
        string Group { get; }
        /// <summary>
        /// Понятие
        /// </summary>
        string Сoncept { get; }
        /// <summary>
        /// Возвращает dto-представление правила привязки типа технологического объекта к объектам других систем автоматизации
        /// </summary>
        TechObjectTypeBindingRuleDto ToDto();
    }
}
