/*
 * Named group of attribute entries owned by an object type's decoration. The constructor turns
 * each item DTO into a group item, and ToDto maps those items back through each item's own ToDto.
 */
using Welletec.Vertical.Core.DataModels;
using Welletec.Vertical.Core.Model;
using Welletec.Vertical.Core.Model.General;
using System.Linq;

namespace Welletec.Vertical.Core.Implementations
{
    internal class TechObjectTypeAttributesGroup : ITechObjectTypeAttributesGroup
    {
        public TechObjectTypeAttributesGroup(TechObjectTypeAttributesGroupDto data, ITechObjectTypeDecoration owner)
        {
            Decoration = owner;
            Name = data.Name;
            // Each item DTO becomes a TechObjectTypeAttributesGroupItem. The decoration is not
            // passed to the items, so only the group knows its owner.
            Items = new TechEnumeration<ITechObjectTypeAttributesGroupItem>(data.Items.Select(item => new TechObjectTypeAttributesGroupItem(item)));
        }

        public ITechObjectTypeDecoration Decoration { get; }

        public string Name { get; }

        public ITechEnumeration<ITechObjectTypeAttributesGroupItem> Items { get; }

        public TechObjectTypeAttributesGroupDto ToDto() => new()
        {
            Name = Name,
            Items = Items.Select(item => item.ToDto()).ToList(),
        };
    }
}
