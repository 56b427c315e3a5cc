/*
 * Decoration of an object type: the inherited look (icon, foreground, bold, italic) plus named
 * attribute groups. Each group is built with this decoration passed in as its owner.
 */
using Welletec.Vertical.Core.DataModels;
using Welletec.Vertical.Core.Model;
using Welletec.Vertical.Core.Model.General;
using System.Linq;

namespace Welletec.Vertical.Core.Implementations
{
    internal class TechObjectTypeDecoration : TechModelElementDecoration, ITechObjectTypeDecoration
    {
        public TechObjectTypeDecoration(TechObjectTypeDecorationDto data, ITechObjectType owner) : base(data, owner)
        {
            Owner = owner;
            AttributesGroups = new TechEnumeration<ITechObjectTypeAttributesGroup>(data.AttributesGroups.Select(item => new TechObjectTypeAttributesGroup(item, this)));
        }

        public ITechObjectType Owner { get; }

        public ITechEnumeration<ITechObjectTypeAttributesGroup> AttributesGroups { get; }

        /// <summary>
        /// Declared with new, so it hides the base ToDto rather than overriding it. A call made
        /// through a TechModelElementDecoration reference runs the base method instead, which does
        /// not include AttributesGroups.
        /// </summary>
        public new TechObjectTypeDecorationDto ToDto() => new()
        {
            Icon = Icon,
            Foreground = Foreground,
            IsBold = IsBold,
            IsItalic = IsItalic,
            AttributesGroups = AttributesGroups.Select(item => item.ToDto()).ToList(),
        };
    }
}
