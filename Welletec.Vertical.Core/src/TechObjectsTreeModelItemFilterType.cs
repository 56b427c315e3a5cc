namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Типы фильтраций узлов дерева объектов на бэке.
    /// </summary>
    public enum TechObjectsTreeModelItemFilterType
    {
        None = -1,
        /// <summary>
        /// Объект попадает под фильтр, если он получен фильтром.
        /// </summary>
        Filter,
        /// <summary>
        /// Объект попадает под фильтр, если его тип указан в присланном фильтре.
        /// </summary>
        TypesIds,
        ObjectType = TypesIds, ObjectTypes = TypesIds,
        /// <summary>
        /// Объект попадает под фильтр, если на него существует связь с провереным типом.
        /// </summary>
        LinkedTypes,
        LinkType = LinkedTypes, LinkTypeAndObjectType = LinkedTypes,
    }
}
