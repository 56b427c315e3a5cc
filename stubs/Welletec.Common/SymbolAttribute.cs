// Stand-in for the maker's Welletec.Common symbol attribute, which no registry serves:
// gives an enum member or a member the glyph of an icon font that shows it.
namespace Welletec;

[AttributeUsage(AttributeTargets.All)]
public class SymbolAttribute : Attribute
{
    public SymbolAttribute(char symbol) => Symbol = symbol;

    public char Symbol { get; }
}
