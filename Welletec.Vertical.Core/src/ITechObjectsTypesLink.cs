using Welletec.Vertical.Core.DataModels;

namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Интерфейс типовой связи.
    /// </summary>
    public interface ITechObjectsTypesLink : ITechModelElement, ITechMarkerOwner
    {
        /// <summary>
        /// Локальный идентификатор.
        /// </summary>
        int Id { get; }
        /// <summary>
        /// Ссылка на первый тип.
        /// </summary>
        ITechObjectType ObjectType1 { get; }
        /// <summary>
        /// Ссылка на второй тип.
        /// </summary>
        ITechObjectType ObjectType2 { get; }
        /// <summary>
        /// Type of the link between ObjectType1 and ObjectType2. Together with both object types
        /// and Direction, it is the key that ITechObjectsTypesLinkEnumeration.Contains and Find
        /// match on.
        /// </summary>
        ITechLinkType LinkType { get; }
        /// <summary>
        /// Направление связи.
        /// </summary>
        TechObjectsTypesLinkDirection Direction { get; }
        /// <summary>
        /// Является ли связь связью потоков.
        /// </summary>
        bool IsQuantity { get; set; }
        /// <summary>
        /// Является ли связь структурной.
        /// </summary>
        bool IsStructural { get; set; }
        /// <summary>
        /// Перечисление типовых атрибутов связи.
        /// </summary>
        ITechObjectsTypesLinkAttributeEnumeration Attributes { get; }
        /// <summary>
        /// Декорация.
        /// </summary>
        ITechModelElementDecoration Decoration { get; }
        /// <summary>
        /// Перечисление маркеров.
        /// </summary>
        ITechMarkerEnumeration Markers { get; }

        /// <summary>
        /// This is data object converter method.
        /// </summary>
        TechObjectsTypesLinkDto ToDto();
    }
}
