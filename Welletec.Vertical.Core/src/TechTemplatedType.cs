namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Тип техпроцесса относительно поддержки вариативности.
    /// </summary>
    public enum TechTemplatedType
    {
        Undefined = -1, Unknown = Undefined, NotATechnology = Undefined,
        /// <summary>
        /// Обычный техпроцесс.
        /// </summary>
        Normal = 0,
        None = Normal, NotTemplate = Normal, NotTemplated = Normal, RegularTech = Normal, Cast = Normal,
        /// <summary>
        /// Шаблонный прототипный техпроцесс.
        /// </summary>
        Template = 1,
        Prototype = Template, Templated = Template, Multiple = Template, RootTechnology = Template, Original = Template, Regular = Template,
        /// <summary>
        /// Вариативный техпроцесс без шаблона.
        /// </summary>
        Single = 2,
        Variative = Single, VariativeTechnolgy = Single, TemplatedObject = Single, Variant = Single, Child = Single, Active = Single, Instance = Single, Operation = Single, SingleTechnology = Single, Subtechnology = Single, AttributesFields = Single,
        Equipment = 3,
    }
}
