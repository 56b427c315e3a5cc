// Stand-in for the maker's Welletec.Common Swagger attributes, which no registry serves. They only
// mark code; the server's Swagger set-up reads them (tags of controllers, types to hide).
namespace Welletec.Common.Web.Swagger;

/// <summary>Groups the operations of a controller under a Swagger tag.</summary>
[AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
public class SwaggerTagAttribute : Attribute
{
    public SwaggerTagAttribute(string name) => Name = name;

    public string Name { get; }
}

/// <summary>Keeps a type out of the Swagger document.</summary>
[AttributeUsage(AttributeTargets.Class)]
public class SwaggerExcludeAttribute : Attribute
{
}
