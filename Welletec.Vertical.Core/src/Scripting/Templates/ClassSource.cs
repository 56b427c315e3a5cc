/*
 * Template of a static class whose namespace, name and members fill the braced placeholders.
 */
namespace {Namespace}
{
    public static class {ClassName}
    {
{ClassMembers}
    }
}
