// Namespaces that using directives name and that hold no type of their own.
namespace Welletec.Vertical.Api.DataModels { internal static class NamespaceMarker { } }

namespace Welletec.Vertical.Core.Model.General { internal static class NamespaceMarker { } }

namespace Welletec.Vertical.Core.Extensions { internal static class NamespaceMarker { } }
