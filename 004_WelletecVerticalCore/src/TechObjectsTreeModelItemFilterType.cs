namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Типы фильтраций узлов дерева объектов на бэке.
    /// </summary>
    public enum TechObjectsTreeModelItemFilterType
    {
        /// <summary>
        /// Объект попадает под фильтр, если он получен фильтром.
        /// </summary>
        Filter,
        /// <summary>
        /// Объект попадает под фильтр, если его тип указан в присланном фильтре.
        /// </summary>
        TypesIds,
        /// <summary>
        /// Объект попадает под фильтр, если на него существует связь с провереным типом.
        /// </summary>
        LinkedTypes
    }
}
