namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Типы связи объекта с объектом.
    /// </summary>
    public enum TechObjectTypeBindingAssociationType
    {
        /// <summary>
        /// Связь объекта с объектом "один к одному".
        /// </summary>
        OneToOne = 1,
        Static = OneToOne, OneToMany = OneToOne, File = OneToOne, MainSpecData = OneToOne, ObjectBindingAttribute = OneToOne,
        /// <summary>
        /// Связь объекта с объектом "много к одному".
        /// </summary>
        ManyToOne = 2,
    }
}
