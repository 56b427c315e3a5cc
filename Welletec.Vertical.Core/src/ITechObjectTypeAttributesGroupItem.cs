using Welletec.Vertical.Core.DataModels;

namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Запись в группе атрибутов типа технологического объекта
    /// </summary>
    public interface ITechObjectTypeAttributesGroupItem
    {
        /// <summary>
        /// Идентификатор источника атрибута 
        /// </summary>
        int AttributeSourceId { get; }
        /// <summary>
        /// Идентификатор типа атрибута
        /// </summary>
        int AttributeTypeId { get; }
        /// <summary>
        /// Возвращает dto-представление записи в группе атрибутов типа технологического объекта
        /// </summary>
        string ToDto();
    }
}
