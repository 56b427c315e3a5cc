/*
 * Holds the display styling of one model element (icon, foreground text, bold and italic flags),
 * copied once from a decoration data transfer object and tied to its owner; ToDto copies the
 * styling back out.
 */
using Welletec.Vertical.Core.DataModels;

namespace Welletec.Vertical.Core.Implementations
{
    internal class TechModelElementDecoration : ITechModelElementDecoration
    {
        public ITechModelElement Owner { get; }
        public byte[] Icon { get; }
        public string Foreground { get; }
        public bool IsBold { get; }
        public bool IsItalic { get; }

        public TechModelElementDecoration(TechModelElementDecorationDto data, ITechModelElement owner)
        {
            Owner = owner;
            Icon = data.Icon;
            Foreground = data.Foreground;
            IsBold = data.IsBold;
            IsItalic = data.IsItalic;
        }

        public TechModelElementDecorationDto ToDto()
        {
            // Owner is left out of the result, so rebuilding a decoration from it needs the owning
            // element passed in again.
            return new TechObjectTypeDecorationDto
            {
                Icon = Icon,
                Foreground = Foreground,
                IsBold = IsBold,
                IsItalic = IsItalic
            };
        }
    }
}
