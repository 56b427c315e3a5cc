// Namespaces that using directives name and that hold no type of their own.
namespace Welletec.Vertical.Web.Shared.Models { internal static class NamespaceMarker { } }
