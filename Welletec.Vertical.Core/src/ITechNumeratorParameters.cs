using Welletec.Vertical.Core.DataModels;

namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Параметры формата
    /// </summary>
    public interface ITechNumeratorParameters
    {
        /// <summary>
        /// Перечисление типов межобъектых связей с типом тех объекта для которого создается нумератор
        /// </summary>
        ITechLinkTypeEnumeration LinkTypes { get; }
        /// <summary>
        /// Перечисление дочерних типов объектов для которых создается нумератор
        /// </summary>
        ITechObjectTypeEnumeration Children { get; }
        /// <summary>
        /// Атрибут родительского объекта
        /// </summary>
        ITechAttributeType Attribute { get; }
        /// <summary>
        /// Возвращает dto-представление параметров формата
        /// </summary>
        TechNumeratorParametersDto ToDto();
    }
}
