// The presentation model item named here is the core's tree model item.
global using PresentationModelItemDto = Welletec.Vertical.Core.DataModels.TechObjectsTreeModelItemDto;

// Namespaces that using directives name and that hold no type of their own.
namespace Welletec.Vertical.Web.Administration.Identity { internal static class NamespaceMarker { } }

namespace Welletec.Vertical.Web.Administration.Extensions { internal static class NamespaceMarker { } }

namespace Welletec.Vertical.Web.Administration.Services { internal static class NamespaceMarker { } }

namespace Welletec.Vertical.Web.Client { internal static class NamespaceMarker { } }

namespace Welletec.Vertical.Web.Common { internal static class NamespaceMarker { } }

namespace Welletec.Vertical.Web.Reports.Builder.Contracts { internal static class NamespaceMarker { } }

namespace Welletec.Vertical.Web.Server.Common { internal static class NamespaceMarker { } }

namespace Welletec.Vertical.Web.Server.Data { internal static class NamespaceMarker { } }

namespace Welletec.Vertical.Web.Server.Helpers { internal static class NamespaceMarker { } }

namespace Welletec.Vertical.Loodsman.Setup { internal static class NamespaceMarker { } }

namespace Welletec.Common.Web.Client.Srp { internal static class NamespaceMarker { } }

namespace Welletec.Common.Web.Contracts { internal static class NamespaceMarker { } }

// Named by "using static Welletec.Common.Contracts.Config.Config;" (ObjectNumeratorsController).
namespace Welletec.Common.Contracts.Config { internal static class Config { } }
