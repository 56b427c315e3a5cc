/*
 * Link direction has only three distinct values: Both is 0, Direct is 1 and Reverse is -1. Every
 * other member is an alias of one of these.
 */
namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Направления связи.
    /// </summary>
    public enum TechObjectsTypesLinkDirection
    {
        /// <summary>
        /// Обе.
        /// </summary>
        Both = 0,
        Twoway = Both, _BothDirection = Both, Any = Both, All = Both,
        /// <summary>
        /// Прямая связь.
        /// </summary>
        Direct = 1,
        /// <summary>
        /// All of these aliases equal Direct, so ToString on the value 1 may return any of these
        /// names. Compare values, not names.
        /// </summary>
        Forward = Direct, Down = Direct, Parent = Direct, ParentToChild = Direct, TargetObject = Direct, Creation = Direct, FromObject1ToObject2 = Direct, FromObject1 = Direct, Outgoing = Direct, ToChildren = Direct, HierarchyDown = Direct, Child = Direct, Straight = Direct, ToSide = Direct, Default = Direct, Inbound = Direct,
        /// <summary>
        /// Обратная связь.
        /// </summary>
        Reverse = -1,
        Backward = Reverse, Inverse = Reverse, Up = Reverse, HierarchyUp = Reverse, FromObject2 = Reverse,
    }
}
